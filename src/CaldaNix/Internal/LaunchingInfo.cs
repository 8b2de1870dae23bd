/*
 * Holds the last launching reply as a flat string dictionary behind a lazily created singleton,
 * and exposes its fields as static properties. SetLaunchingInfos swaps in the parsed reply, and
 * every getter reads through GetLaunchingInfoByKey. That method returns an empty string for a null
 * or empty key or a missing entry, so reads before the first load give empty strings.
 */
using System;
using System.Collections.Generic;
using Talvovik;

namespace CaldaNix.Internal
{
	internal class LaunchingInfo
	{
		private Dictionary<string, string> launchingInfoDic;
		private static LaunchingInfo instance;

		public LaunchingInfo ()
		{
		}

		public static LaunchingInfo Instance
		{
			get { 
				if (instance == null) {
					instance = new LaunchingInfo();
					instance.launchingInfoDic = new Dictionary<string, string>();
				}
				return instance;
			}
		}
		
		public static bool IsLoginable
		{
			// A missing key yields "", so the result is false.
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_LOGINABLE).ToUpper() == "Y"; }
		}
		public static string State
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_STATE); }
		}
		public static string StateMessage
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_STATE_MSG); }
		}
		public static string ServiceDomain
		{
			// Upper-cased so that ClientId can compare against upper-case names; for example, a
			// reply of "globalgame_royal" reads as "GLOBALGAME_ROYAL".
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_SERVICE_DOMAIN).ToUpper(); }
		}
		public static string ClientId
		{
			get {
				// Any other domain, including the empty one before loading, gives an empty id.
				if (ServiceDomain.Equals ("KAKAOGAME")) {
					return GetLaunchingInfoByKey (JsonSerializer.LNC_KEY_KAKAO_CLIENT_ID);
				} else if (ServiceDomain.Equals ("GLOBALGAME_ROYAL") || ServiceDomain.Equals ("TOASTGAME")) {
					return GetLaunchingInfoByKey (JsonSerializer.LNC_KEY_TOAST_CLIENT_ID);
				} else
					return "";
			}
		}
		public static string FBAppId
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNC_KEY_FB_APP_ID); }
		}
		public static string FBAppSecret
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNC_KEY_FB_APP_SECRET); }
		}
		public static string HGAppId
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNC_KEY_HG_APP_ID); }
		}
		public static string HGAppSecret
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNC_KEY_HG_APP_SECRET); }
		}
		public static string PhotoServerURL
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_PHOTO_SERVER_URL); }
		}
		public static string ToastAuthUrl
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_TOAST_AUTH_URL); }
		}
		public static string Error
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_ERR_CODE); }
		}
		public static string ErrorMessage
		{
			get { return GetLaunchingInfoByKey(JsonSerializer.LNCINFO_KEY_ERR_MSG); }
		}

		public static void SetLaunchingInfos(string jsonData)
		{
			// Replaces rather than merges, so keys absent from the new reply disappear. Null or
			// empty JSON gives an empty dictionary.
			Instance.launchingInfoDic = JsonSerializer.DeserializeJSONLaunchingInfo (jsonData);
		}

		public static Dictionary<string, string> GetLaunchingInfos()
		{
			// Returns the stored dictionary itself, so a caller's changes to it show up in every
			// getter.
			return Instance.launchingInfoDic;
		}

		public static string GetLaunchingInfoByKey (string key)
		{
			string result = "";
			
			if (!string.IsNullOrEmpty (key)) {
				if (Instance.launchingInfoDic.ContainsKey(key)) {
					result = Instance.launchingInfoDic[key];
				}
			}
			
			return result;
		}
	}
}
