/*
 * Fetches launching info from the server and turns it into an OrangeResult for the caller.
 * LoadLaunchingInfo starts a coroutine that builds the query, sends it through an OrangeLink and
 * polls each frame until the link finishes or the timeout passes. The coroutine then stores the
 * reply in the static LaunchingInfo and hands the result to the callback registered under the
 * handle. GetLaunchingStateResult later maps the stored state string to a result code, so it
 * reflects the most recent successful load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talvovik;
using CaldaNix.Internal.Network;
using CaldaNix.Internal.Protocol;

using UnityEngine;

namespace CaldaNix.Internal
{
	public class LaunchingImpl
	{
		public LaunchingImpl()
		{
			
		}

		/// <summary>
		/// Enum.TryParse accepts numeric strings, so "8" becomes STATE_LAUNCHING_GAME_INSPECTION. An
		/// empty State, as when the reply had no state field, counts as STATE_LAUNCHING_NON_STATE.
		/// </summary>
		protected internal OrangeResult GetLaunchingStateResult()
		{
			LaunchingState lState;
			if (!Enum.TryParse(LaunchingInfo.State, out lState))
				lState = LaunchingState.STATE_LAUNCHING_NON_STATE;

			OrangeResult result = null;
			switch (lState) {
			case LaunchingState.STATE_LAUNCHING_OK:
				result = new OrangeResult((int)ResultCode.RESULT_SUCCESS, null);
				break;
			case LaunchingState.STATE_LAUNCHING_GAMEINFO_FAIL:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_UNREGISTERED_GAME, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_CLIENT_VERSION_FAIL:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_REQUIRE_UPDATE, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_CLIENT_LATEST_VERSION_EXIST:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_RECOMMEND_UPDATE, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_HANGAME_INSPECTION:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_ALL_INSPECTION, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_GAME_INSPECTION:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_GAME_INSPECTION, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_PLATFORM_INSPECTION:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_PLATFORM_INSPECTION, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_RESOURCE_UPDATE_FAIL:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_FAILURE_RESOURCES_UPDATE, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_BLOCKED_DEVICE:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_BLOCKED_DEVICE, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_NOT_USABLE_DEVICE:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_UNREGISTERED_DEVICE, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_SERVICE_CLOSED:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_CLOSED_SERVICE, LaunchingInfo.StateMessage);
				break;
			case LaunchingState.STATE_LAUNCHING_INTERNAL_ERROR:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_INTERNAL_ERROR, LaunchingInfo.StateMessage);
				break;
			// Reached for STATE_LAUNCHING_NON_STATE and for any number that has no member, such as
			// "5" or "50". These cases get a fixed message in place of the server's StateMessage.
			default:
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_UNKNOWN_ERROR, "Unknown Launching Error");
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Returns at once; the outcome arrives later through the callback stored under handle in
		/// CallbackHandler.
		/// </summary>
		protected internal void LoadLaunchingInfo(long handle)
		{
			OrangeCoroutine.AddCoroutine(RequestLoadLaunchingInfo(handle));
		}
		
		IEnumerator RequestLoadLaunchingInfo(long handle)
		{
			var launching = new LaunchingMessage(handle);
			string query = GetLaunchingQuery(OrangeGameInfo.GameNo, OrangeGameInfo.GameVersion, PlayerInfo.Instance.Language, OrangeGameInfo.SdkVersion, (int)OrangeGameInfo.Platform,
			                                 SystemInfo.operatingSystem, OrangeGameInfo.ClientUdid);
			byte[] buf = launching.MakeReqLoadLaunchingInfo(query);
			// Passing canRecoverSession true lets the link open a new connection first when the
			// shared connector is down after an earlier successful init. The request itself is
			// sent from inside the constructor.
			var link = new OrangeLink(buf, false, true);
			
			// Time.deltaTime is summed each frame, so RequestTimeout is measured in seconds of
			// game time. With RequestTimeout 10 at 60 fps the wait lasts about 600 frames; with
			// Time.timeScale at 0 it ends only when the link finishes.
			float timeOver = 0.0f;
			while(!link.IsDone && timeOver < OrangeGameInfo.RequestTimeout) {
				timeOver += Time.deltaTime;
				yield return null;
			}

			OrangeResult result = null;
			// A timeout and a non-200 status both end in RESULT_LAUNCHING_FAILURE_LOAD_LAUNCHINGINFO.
			if (link.IsDone && link.Error == null) {
				string jsonData = null;
				result = launching.CheckAnsLoadLaunchingInfo(link.Bytes, ref jsonData);
				if (result.IsSuccess ()) {
					OrangeLog.Debug(string.Format("Launching info : {0}", jsonData));
					// This must run before OnLoadLaunchingInfo, which copies ServiceDomain out of
					// LaunchingInfo. The stored dictionary is replaced whole, so fields missing
					// from this reply are cleared.
					LaunchingInfo.SetLaunchingInfos (jsonData);	// for static
					// A reply that carries errorCode turns a transport success into
					// RESULT_SERVER_ERROR with the server's message. The code text must be numeric
					// for Convert.ToInt32.
					if (!string.IsNullOrEmpty (LaunchingInfo.Error))
						result = new OrangeResult ((int)ResultCode.RESULT_SERVER_ERROR, LaunchingInfo.ErrorMessage, Convert.ToInt32(LaunchingInfo.Error));
				}
			} else {
				result = new OrangeResult((int)ResultCode.RESULT_LAUNCHING_FAILURE_LOAD_LAUNCHINGINFO, null);
			}

			OnLoadLaunchingInfo(handle, result);
		}
		
		/// <summary>
		/// The callback is removed after one call, so each handle gets a single result. If nothing
		/// of type OrangeDelegate is registered, the result is dropped and the entry stays in
		/// place.
		/// </summary>
		private void OnLoadLaunchingInfo(long handle, OrangeResult result)
		{
			if (result.IsSuccess()) {
				OrangeGameInfo.ServiceDomain = LaunchingInfo.ServiceDomain;
			}

			OrangeDelegate cb = CallbackHandler.GetCallback (handle) as OrangeDelegate;
			if (cb != null) {
				cb (result);
				CallbackHandler.RemoveCallback (handle);	
			}
		}
		
		/// <summary>
		/// An empty language leaves out the language parameter. For example, gameNo 7, gameVer
		/// "1.0", sdkVer "2.0", osType 1, osVer "OS 1.2", language "en" and udid "u" give
		/// /getLaunchingInfos.json?gameNo=7&amp;gameClientVersion=1.0&amp;platformSdkVersion=2.0&amp;osType=1&amp;osVersion=OS%201.2&amp;language=en&amp;udid=u.
		/// EscapeUriString encodes the space but keeps ?, &amp; and = as they are.
		/// </summary>
		private string GetLaunchingQuery(int gameNo, string gameVer, string language, string sdkVer, int osType, string osVer, string udid)
		{
			string lang = "";
			if (!language.Equals("")) {
				lang = "&language=" + language;
			}
			
			string query = "/getLaunchingInfos.json" + "?gameNo=" + gameNo + 
				"&gameClientVersion=" + gameVer + "&platformSdkVersion=" + sdkVer + "&osType=" + osType + "&osVersion=" + osVer + lang + "&udid=" + udid;
			
			return Uri.EscapeUriString (query);	
		}

		/// <summary>
		/// The numbers match the state text the server sends, as parsed by GetLaunchingStateResult,
		/// so changing a value changes which reply maps to which result.
		/// </summary>
		enum LaunchingState
		{
			STATE_LAUNCHING_NON_STATE                 = -1,
			STATE_LAUNCHING_OK                        =  0,  // 정상
			STATE_LAUNCHING_GAMEINFO_FAIL             =  1,  // 게임 정보 읽기 실패
			STATE_LAUNCHING_CLIENT_VERSION_FAIL       =  2,  // 구 버전
			STATE_LAUNCHING_CLIENT_LATEST_VERSION_EXIST = 3,
			STATE_LAUNCHING_HANGAME_INSPECTION        =  4,  // 행게임 서버 점검 중
			STATE_LAUNCHING_GAME_INSPECTION           =  8,  // 서버 점검 중
			STATE_LAUNCHING_PLATFORM_INSPECTION       =  10,  // 플랫폼 점검 중
			STATE_LAUNCHING_RESOURCE_UPDATE_FAIL      =  20, // 리소스 업데이트 실패
			STATE_LAUNCHING_BLOCKED_DEVICE            =  91, // 단말기 차단
			STATE_LAUNCHING_NOT_USABLE_DEVICE         =  92, // 해당 단말기에 해당 게임 실행 불가능
			STATE_LAUNCHING_SERVICE_CLOSED            =  98, // 서비스 종료
			STATE_LAUNCHING_INTERNAL_ERROR            =  99 // 서버 재가동 복구 실패
		};
	}
}
