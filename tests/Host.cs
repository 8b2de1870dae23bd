using System;
using System.Collections.Generic;
using System.Threading;
using CaldaNix;
using Talvovik;
using Xunit;

// The SDK keeps its state in statics, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game's part for the tests: the server stand-in runs in this process, and the engine
/// stand-in's frame loop runs until each callback arrives.
/// </summary>
static class Host
{
    public const int GAME = 10001;
    public const int OTHER_DOMAIN_GAME = 10002;
    public const int INSPECTED_GAME = 10003;
    public const int ERROR_CODE_GAME = 10004;
    public const int UNREGISTERED_GAME = 99999;
    public const string TOAST_CLIENT_ID = "caldanix-toast-client";

    public static readonly OrangeServer.Data Server;

    /// <summary>
    /// Runs before any member of Host is used, so the server is up before the first Init.
    /// </summary>
    static Host()
    {
        Server = OrangeServer.Program.Start();
    }

    public static OrangeServer.Member Member(long memberNo)
    {
        lock (Server)
            return Server.FindMember(memberNo);
    }

    /// <summary>
    /// Runs frames of the given length until done holds, at most 2000 of them. A frame time of
    /// 0 lets no request time out while the server works.
    /// </summary>
    public static void Frames(Func<bool> done, float deltaTime = 0f)
    {
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 2000, "Not done within 2000 frames.");
            Thread.Sleep(5);
            UnityEngine.Engine.Frame(deltaTime);
        }
    }

    public static OrangeResult Run(Action<OrangeDelegate> call)
    {
        OrangeResult result = null;
        call(r => result = r);
        Frames(() => result != null);
        return result;
    }

    public static OrangeImpl Init(int gameNo = GAME)
    {
        OrangeImpl orange = new OrangeImpl();
        Assert.True(orange.Init(gameNo, "CALDANIX", "1.0.0", MarketType.HANGAME, ServiceZone.ALPHA_KR, Platform.Standalone));
        return orange;
    }

    public static OrangeImpl Launched(int gameNo = GAME)
    {
        OrangeImpl orange = Init(gameNo);
        Assert.True(Run(orange.GetComponent<ILaunching>().LoadLaunchingInfo).IsSuccess());
        return orange;
    }

    public static OrangeResult Login(OrangeImpl orange, LoginType type, Dictionary<string, string> datas = null)
    {
        return Run(callback => orange.GetComponent<IAuth>().Login(type, datas, callback));
    }

    /// <summary>
    /// A new guest of the registered game, logged in.
    /// </summary>
    public static OrangeImpl Guest()
    {
        OrangeImpl orange = Launched();
        Assert.True(Run(callback => orange.GetComponent<IAuth>().TestLogin(Guid.NewGuid().ToString(), callback)).IsSuccess());
        return orange;
    }

    public static Dictionary<string, string> Launcher(string accessToken)
    {
        return new Dictionary<string, string>
        {
            { "accessToken", accessToken },
            { "gameInfoString", "P0=700001&P1=CALDANIX&P4=" + accessToken + "&P8=web-identifier" }
        };
    }
}
