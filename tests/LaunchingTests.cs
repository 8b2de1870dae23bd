/*
 * Checks Init, the connection to the game server and the launch settings that LoadLaunchingInfo
 * fetches. The Init and connection tests call the SDK directly. The others go through Host.Init or
 * Host.Launched, which also loads the settings, and then read them back with CheckLaunchingState
 * and GetLaunchingData.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CaldaNix;
using CaldaNix.Internal;
using CaldaNix.Internal.Network;
using Talvovik;
using Xunit;

public class LaunchingTests
{
    [Fact]
    public void Init_stores_the_configuration_once_and_refuses_invalid_arguments()
    {
        OrangeImpl orange = Host.Init();
        Assert.Equal(Host.GAME, orange.GameNo);
        Assert.Equal("CALDANIX", orange.GameId);
        Assert.Equal("1.0.0", orange.GameVersion);
        Assert.Equal("ALPHA_KR", orange.ServiceZone);
        // A second Init returns true but keeps the settings of the first call.
        Assert.True(orange.Init(Host.OTHER_DOMAIN_GAME, "OTHER", "2.0.0", MarketType.APPLE, ServiceZone.REAL_KR, Platform.Standalone));
        Assert.Equal(Host.GAME, orange.GameNo);

        Assert.False(new OrangeImpl().Init(0, "CALDANIX", "1.0.0", MarketType.GOOGLE, ServiceZone.ALPHA_KR, Platform.Standalone));
        Assert.False(new OrangeImpl().Init(Host.GAME, "", "1.0.0", MarketType.GOOGLE, ServiceZone.ALPHA_KR, Platform.Standalone));
        // An OrangeImpl that Init never ran on gives no components.
        Assert.Null(new OrangeImpl().GetComponent<IAuth>());
    }

    [Fact]
    public void The_connection_waits_for_a_slow_server_and_fails_quietly_on_an_unreachable_one()
    {
        // Nothing is expected to answer on port 1; Connect returns without throwing and the
        // connection stays invalid.
        Connector.Instance.Init(new Uri("https://alpha.lh.example:1/lh"));
        Connector.Instance.Connect();
        Assert.False(Connector.Instance.IsValidConnection);

        // This server answers five seconds after it accepts, so the watchdog at four seconds must
        // not connect again.
        TcpListener slow = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint below.
        slow.Start();
        int connections = 0;
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = slow.AcceptTcpClient();
                Interlocked.Increment(ref connections);
                // Each accepted socket waits five seconds and is then piped both ways to the game
                // server's port until either direction ends.
                new Thread(() =>
                {
                    Thread.Sleep(5000);
                    NetworkStream game = new TcpClient("127.0.0.1", OrangeServer.Program.GAME_PORT).GetStream();
                    Task.WhenAny(client.GetStream().CopyToAsync(game), game.CopyToAsync(client.GetStream())).Wait();
                }) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
        OrangeLink.Init("https://alpha.lh.example:" + ((IPEndPoint)slow.LocalEndpoint).Port + "/lh");
        // A wait of 6.5 seconds spans both the five-second delay and the four-second watchdog, so
        // a second connect attempt would have raised connections to 2.
        Thread.Sleep(6500);
        Assert.True(Connector.Instance.IsValidConnection);
        Assert.Equal(1, connections);
    }

    [Fact]
    public void LoadLaunchingInfo_stores_the_servers_launch_settings()
    {
        OrangeImpl orange = Host.Init();
        OrangeResult result = Host.Run(orange.GetComponent<ILaunching>().LoadLaunchingInfo);
        Assert.True(result.IsSuccess());
        Assert.Equal("TOASTGAME", orange.GetComponent<ILaunching>().GetLaunchingData("serviceDomain"));
    }

    [Fact]
    public void CheckLaunchingState_is_true_for_a_game_in_service()
    {
        OrangeResult result;
        Assert.True(Host.Launched().GetComponent<ILaunching>().CheckLaunchingState(out result));
        Assert.Equal(0, result.Code);
    }

    [Fact]
    public void GetLaunchingData_and_GetLaunchingDataAll_read_the_settings()
    {
        ILaunching launching = Host.Launched().GetComponent<ILaunching>();
        Assert.Equal(Host.TOAST_CLIENT_ID, launching.GetLaunchingData("toastClientId"));
        Assert.Equal("caldanix-fb-app", launching.GetLaunchingData("fbAppId"));
        // A key that is not in the settings reads as an empty string, not null.
        Assert.Equal("", launching.GetLaunchingData("absent"));
        // The same WebServer maps both the photo routes and the login gateway route, so both
        // settings hold its one address.
        Assert.Equal(OrangeServer.Program.WEB_ADDRESS, launching.GetLaunchingDataAll()["photoServerUrl"]);
        Assert.Equal(OrangeServer.Program.WEB_ADDRESS, launching.GetLaunchingDataAll()["toastAuthUrl"]);
    }

    [Theory]
    [InlineData(Host.INSPECTED_GAME, 105, "The game is under inspection.")]
    [InlineData(Host.UNREGISTERED_GAME, 101, "")]
    public void CheckLaunchingState_maps_the_servers_state_to_a_result(int gameNo, int code, string message)
    {
        OrangeResult result;
        // Host.Launched still succeeds for these games; only the state check fails, with the code
        // and message from each InlineData row.
        Assert.False(Host.Launched(gameNo).GetComponent<ILaunching>().CheckLaunchingState(out result));
        Assert.Equal(code, result.Code);
        Assert.Equal(message, result.Message);
    }

    [Fact]
    public void LoadLaunchingInfo_fails_on_a_reply_with_an_errorCode()
    {
        OrangeImpl orange = Host.Init(Host.ERROR_CODE_GAME);
        OrangeResult result = Host.Run(orange.GetComponent<ILaunching>().LoadLaunchingInfo);
        // A reply with an errorCode fails the load itself: code 4, with that errorCode as
        // DetailCode and the reply's message.
        Assert.Equal(4, result.Code);
        Assert.Equal(1001, result.DetailCode);
        Assert.Equal("The client must be verified.", result.Message);

        // A reply without a state field maps to the unknown error.
        LaunchingInfo.SetLaunchingInfos("{}");
        Assert.False(orange.GetComponent<ILaunching>().CheckLaunchingState(out result));
        Assert.Equal(112, result.Code);
    }
}
