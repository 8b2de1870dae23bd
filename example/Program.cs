/*
 * Plays the game's part, and the engine's frame loop, against the server stand-in: loads the
 * launching info, logs in as a guest, changes the nickname, loads the player's own profile and
 * logs out.
 */
using System;
using System.Threading;
using CaldaNix;
using Talvovik;

public static class Example
{
    /// <summary>
    /// Runs call with a callback that stores the result, then sleeps about 16 ms and drives one
    /// engine frame per turn until that result arrives. OrangeObject.Update advances queued
    /// requests only once a frame, so without these frames no callback would come and the loop
    /// would spin for ever. The code and message are printed before the result is returned.
    /// </summary>
    private static OrangeResult Wait(Action<OrangeDelegate> call)
    {
        OrangeResult result = null;
        call(r => result = r);
        // About sixty frames a second, until the callback arrives.
        while (result == null)
        {
            Thread.Sleep(16);
            // Each frame passes 0.016 seconds, matching the sleep above.
            UnityEngine.Engine.Frame(0.016f);
        }
        Console.WriteLine("  result {0}: {1}", result.Code, result.Message);
        return result;
    }

    public static void Main()
    {
        OrangeImpl orange = new OrangeImpl();
        orange.Init(10001, "CALDANIX", "1.0.0", MarketType.GOOGLE, ServiceZone.ALPHA_KR, Platform.Standalone);

        Console.WriteLine("Load the launching info");
        ILaunching launching = orange.GetComponent<ILaunching>();
        Wait(callback => launching.LoadLaunchingInfo(callback));
        OrangeResult state;
        // CheckLaunchingState fills state with the launching state's result and returns whether
        // that result is a success, so the line prints both the verdict and its code.
        Console.WriteLine("  launch state: {0} ({1})", launching.CheckLaunchingState(out state), state.Code);

        Console.WriteLine("Log in as a guest");
        // The guest login passes null for the login data, because Auth.Login sends a guest login
        // on without it.
        Wait(callback => orange.GetComponent<IAuth>().Login(LoginType.GUEST, null, callback));
        Console.WriteLine("  member {0}, logged in as {1}", orange.MemberNo, orange.LoggedInType);

        IPlayer player = orange.GetComponent<IPlayer>();
        Console.WriteLine("Change the nickname");
        Wait(callback => player.ModifyNickname("Example player", callback));
        Console.WriteLine("  nickname: {0}", player.GetPlayerProfile(PlayerInfoType.NICKNAME));

        Console.WriteLine("Load the player's own profile");
        DetailProfileInfo detail = null;
        // LoadDetailProfile answers with a result and a profile, but Wait takes a callback that
        // has only a result. The lambda stores the profile first and then hands the result on, so
        // detail is already set when Wait returns and the next line reads it.
        Wait(callback => orange.GetComponent<IProfile>().LoadDetailProfile(orange.MemberNo, (result, profile) => { detail = profile; callback(result); }));
        Console.WriteLine("  {0}: nickname {1}, age {2}, gender {3}", detail.profile.MemberNo, detail.profile.Nickname, detail.Age, detail.Gender);

        Console.WriteLine("Log out");
        Wait(callback => orange.GetComponent<IAuth>().Logout(callback));
        Console.WriteLine("  logged in: {0}", orange.IsLoggedIn);
    }
}
