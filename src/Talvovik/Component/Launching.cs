/*
 * Hands each ILaunching call on to LaunchingImpl and LaunchingInfo. The load registers the game's
 * callback with CallbackHandler and passes on the handle it gets back. The state check and the two
 * data queries take no callback and answer at once from what those classes hold.
 */
using System.Collections.Generic;
using CaldaNix.Internal;

namespace Talvovik.Component
{
    /// <summary>
    /// ILaunching as OrangeImpl.GetComponent hands it out; each call goes on to LaunchingImpl.
    /// </summary>
    internal class Launching : LaunchingImpl, ILaunching
    {
        public void LoadLaunchingInfo(OrangeDelegate callback)
        {
            LoadLaunchingInfo(CallbackHandler.AddCallback(callback));
        }

        public bool CheckLaunchingState(out OrangeResult result)
        {
            result = GetLaunchingStateResult();
            // The result goes out through the out parameter, and the return value is only its
            // IsSuccess verdict.
            return result.IsSuccess();
        }

        public string GetLaunchingData(string key)
        {
            return LaunchingInfo.GetLaunchingInfoByKey(key);
        }

        public Dictionary<string, string> GetLaunchingDataAll()
        {
            return LaunchingInfo.GetLaunchingInfos();
        }
    }
}
