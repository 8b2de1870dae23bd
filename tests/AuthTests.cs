/*
 * Drives each login path of the SDK against the server that Host starts: guest, test uuid,
 * Facebook token and web launcher logins, logout, overlapping logins and refusals. Each test takes
 * an OrangeImpl from Host with its launch settings already loaded and runs the call through Host's
 * frame loop until the callback arrives. It then checks both the SDK's state and the server's
 * records.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNix;
using CaldaNix.Internal.Network;
using Talvovik;
using Xunit;

public class AuthTests
{
    [Fact]
    public void Guest_login_in_the_toast_domain_makes_a_session()
    {
        OrangeImpl orange = Host.Launched();
        Assert.True(Host.Login(orange, LoginType.GUEST).IsSuccess());
        Assert.True(orange.IsLoggedIn);
        Assert.Equal("guest", orange.LoggedInType);
        Assert.True(orange.MemberNo > 0);
        // The ticket is this prefix followed by the session token, which is the form
        // WebServer.UploadPhoto accepts as auth for a toast game.
        Assert.StartsWith("toast^" + Host.TOAST_CLIENT_ID + "^", orange.Ticket);
    }

    [Fact]
    public void Guest_login_in_another_domain_makes_a_session()
    {
        OrangeImpl orange = Host.Launched(Host.OTHER_DOMAIN_GAME);
        Assert.True(Host.Login(orange, LoginType.GUEST).IsSuccess());
        Assert.True(orange.IsLoggedIn);
        Assert.Equal(Host.OTHER_DOMAIN_GAME, Host.Member(orange.MemberNo).GameNo);
    }

    [Fact]
    public void TestLogin_logs_in_the_guest_of_that_uuid()
    {
        OrangeImpl orange = Host.Launched();
        Assert.True(Host.Run(callback => orange.GetComponent<IAuth>().TestLogin("uuid-of-a-tester", callback)).IsSuccess());
        Assert.Equal("uuid-of-a-tester", Host.Member(orange.MemberNo).ClientUuid);
    }

    [Fact]
    public void Facebook_login_with_an_access_token_goes_through_the_gateway()
    {
        OrangeImpl orange = Host.Launched();
        var datas = new Dictionary<string, string> { { "accessToken", "facebook-user-token" } };
        OrangeResult result = Host.Run(callback => orange.GetComponent<IAuth>().LoginWithAccessToken(LoginType.FACEBOOK, datas, callback));
        Assert.True(result.IsSuccess());
        Assert.Equal("facebook", orange.LoggedInType);
        // The gateway's TokenLogin stores the token under snsCd + ":" + snsToken, and this account
        // string has that same form.
        Assert.Equal("facebook:facebook-user-token", Host.Member(orange.MemberNo).SocialAccount);
    }

    [Fact]
    public void Web_launcher_login_takes_the_launchers_token_and_string()
    {
        OrangeImpl orange = Host.Launched();
        Dictionary<string, string> datas = Host.Launcher("launcher-token-700001");
        Assert.True(Host.Login(orange, LoginType.HANGAME, datas).IsSuccess());
        // With this launcher token the SDK ends up as member 700001 and keeps the launcher's
        // gameInfoString exactly as given.
        Assert.Equal(700001, orange.MemberNo);
        Assert.Equal("hangame", orange.LoggedInType);
        Assert.Equal(datas["gameInfoString"], orange.GameInfoString);
    }

    [Fact]
    public void Logout_ends_the_session()
    {
        OrangeImpl orange = Host.Guest();
        // The session token is the part after the last '^' of the ticket, and it is also the key
        // of the server's Sessions map.
        string token = orange.Ticket.Split('^').Last();
        Assert.True(Host.Run(orange.GetComponent<IAuth>().Logout).IsSuccess());
        Assert.False(orange.IsLoggedIn);
        Assert.Equal(0, orange.MemberNo);
        Assert.Equal("", orange.Ticket);
        // WebServer's handlers lock the Data object they hold while they change it, so reads of
        // Host.Server here take the same lock.
        lock (Host.Server)
            Assert.False(Host.Server.Sessions.ContainsKey(token));
        // Logout closes the connection; the next Init opens a new one.
        Host.Frames(() => !Connector.Instance.IsConnected);
    }

    [Fact]
    public void A_second_login_while_one_is_waiting_is_refused()
    {
        OrangeImpl orange = Host.Launched();
        Dictionary<string, string> datas = Host.Launcher("launcher-token-700001");
        OrangeResult first = null, second = null, third = null;
        // No frames run between these three calls, so the first login is still waiting when the
        // other two start. Those two must already hold code 7 before Host.Frames is reached.
        orange.GetComponent<IAuth>().Login(LoginType.HANGAME, datas, r => first = r);
        orange.GetComponent<IAuth>().Login(LoginType.GUEST, null, r => second = r);
        orange.GetComponent<IAuth>().Login(LoginType.GUEST, null, r => third = r);
        Assert.Equal(7, second.Code);
        Assert.Equal(7, third.Code);
        Host.Frames(() => first != null);
        Assert.True(first.IsSuccess());
        Assert.Equal(datas["gameInfoString"], orange.GameInfoString);
    }

    [Fact]
    public void Social_login_fails_without_its_datas_or_on_the_gateways_refusal()
    {
        OrangeImpl orange = Host.Launched();
        Assert.Equal(3, Host.Login(orange, LoginType.FACEBOOK, new Dictionary<string, string>()).Code);
        Assert.Equal(3, Host.Login(orange, LoginType.HANGAME, new Dictionary<string, string> { { "accessToken", "launcher-token-700001" } }).Code);
        // An empty token is sent on, and the gateway answers INVALID_CLIENT when snsToken is
        // empty; the test expects the SDK to report that as code 10.
        OrangeResult refused = Host.Login(orange, LoginType.FACEBOOK, new Dictionary<string, string> { { "accessToken", "" } });
        Assert.Equal(10, refused.Code);
        Assert.False(orange.IsLoggedIn);
    }

    [Fact]
    public void A_punished_member_or_an_unknown_launcher_token_is_refused()
    {
        OrangeImpl orange = Host.Launched();
        // Member 700002 is refused with code 4 and this detail code, and the game info string is
        // not kept.
        OrangeResult result = Host.Login(orange, LoginType.HANGAME, Host.Launcher("launcher-token-700002"));
        Assert.Equal(4, result.Code);
        Assert.Equal(1310831, result.DetailCode);
        Assert.False(orange.IsLoggedIn);
        Assert.Equal("", orange.GameInfoString);

        int members;
        // The member count is taken before the unknown token's login, so the final check proves
        // that the refused login made no new member.
        lock (Host.Server)
            members = Host.Server.Members.Count;
        OrangeResult unknown = Host.Login(orange, LoginType.HANGAME, Host.Launcher("nope"));
        Assert.Equal(4, unknown.Code);
        Assert.Equal(1, unknown.DetailCode);
        Assert.False(orange.IsLoggedIn);
        Assert.Equal("", orange.GameInfoString);
        lock (Host.Server)
            Assert.Equal(members, Host.Server.Members.Count);
    }
}
