using CaldaNix;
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
        Assert.True(orange.Init(Host.OTHER_DOMAIN_GAME, "OTHER", "2.0.0", MarketType.APPLE, ServiceZone.REAL_KR, Platform.Standalone));
        Assert.Equal(Host.GAME, orange.GameNo);

        Assert.False(new OrangeImpl().Init(0, "CALDANIX", "1.0.0", MarketType.GOOGLE, ServiceZone.ALPHA_KR, Platform.Standalone));
        Assert.False(new OrangeImpl().Init(Host.GAME, "", "1.0.0", MarketType.GOOGLE, ServiceZone.ALPHA_KR, Platform.Standalone));
        Assert.Null(new OrangeImpl().GetComponent<IAuth>());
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
        Assert.Equal("", launching.GetLaunchingData("absent"));
        Assert.Equal(OrangeServer.Program.WEB_ADDRESS, launching.GetLaunchingDataAll()["photoServerUrl"]);
        Assert.Equal(OrangeServer.Program.WEB_ADDRESS, launching.GetLaunchingDataAll()["toastAuthUrl"]);
    }

    [Theory]
    [InlineData(Host.INSPECTED_GAME, 105, "The game is under inspection.")]
    [InlineData(Host.UNREGISTERED_GAME, 101, "")]
    public void CheckLaunchingState_maps_the_servers_state_to_a_result(int gameNo, int code, string message)
    {
        OrangeResult result;
        Assert.False(Host.Launched(gameNo).GetComponent<ILaunching>().CheckLaunchingState(out result));
        Assert.Equal(code, result.Code);
        Assert.Equal(message, result.Message);
    }

    [Fact]
    public void LoadLaunchingInfo_fails_on_a_reply_with_an_errorCode()
    {
        OrangeImpl orange = Host.Init(Host.ERROR_CODE_GAME);
        OrangeResult result = Host.Run(orange.GetComponent<ILaunching>().LoadLaunchingInfo);
        Assert.Equal(4, result.Code);
        Assert.Equal(1001, result.DetailCode);
        Assert.Equal("The client must be verified.", result.Message);
    }
}
