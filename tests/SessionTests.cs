/*
 * Checks session upkeep after login: a heartbeat must reach the server's member record, and ticket
 * renewal must replace the launcher token everywhere it is kept and on the server.
 */
using System.Linq;
using CaldaNix;
using CaldaNix.Internal;
using Talvovik;
using Xunit;

public class SessionTests
{
    [Fact]
    public void The_heartbeat_after_a_login_reaches_the_server()
    {
        OrangeImpl orange = Host.Guest();
        Host.Frames(() => Host.Member(orange.MemberNo).Heartbeats > 0, 30f);
    }

    [Fact]
    public void Ticket_renewal_replaces_the_launchers_tokens()
    {
        OrangeImpl orange = Host.Launched();
        Assert.True(Host.Login(orange, LoginType.HANGAME, Host.Launcher("launcher-token-700001")).IsSuccess());
        // Renewal has happened once P4 no longer holds the launcher token.
        Host.Frames(() => !orange.GameInfoString.Contains("P4=launcher-token-700001"), 30f);

        // Splits the query-style string on '&' and then '=' into key and value.
        var pairs = orange.GameInfoString.Split('&').ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1]);
        Assert.Equal("700001", pairs["P0"]);
        Assert.NotEqual("web-identifier", pairs["P8"]);
        Assert.Equal(pairs["P4"], OrangeGameInfo.Token);
        Assert.Equal("toast^" + Host.TOAST_CLIENT_ID + "^" + pairs["P4"], orange.Ticket);
        // Reads the server's session table under its lock.
        lock (Host.Server)
            Assert.Equal(700001, Host.Server.Sessions[pairs["P4"]].MemberNo);
        // The renewed token logs the member in again.
        Assert.True(Host.Login(Host.Launched(), LoginType.HANGAME, Host.Launcher(pairs["P4"])).IsSuccess());
        Assert.Equal(700001, orange.MemberNo);
    }
}
