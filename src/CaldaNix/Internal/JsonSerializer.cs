/*
 * Converts between JSON text and flat string dictionaries for the launching, login, image and
 * ticket replies, and builds one outgoing BI payload. Each Deserialize method parses with
 * LitJson's JsonMapper.ToObject, probes fields through JsonDataContainsKey, and copies what it
 * finds under the key constants declared below. Callers such as LaunchingInfo therefore read
 * replies by these constants and not by the server's own field names. Absent fields, and fields
 * whose parent is not a JSON object, are left out, except in DeserializeTicketRenewalData. Null or
 * empty input gives an empty dictionary without parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talvovik.LitJson;
using LitJson;

namespace CaldaNix.Internal
{
	internal class JsonSerializer
	{
		/// <summary>
		/// Output keys. The server's field names differ in places (access_token is stored under
		/// accessToken, for example), so lookups in the returned dictionaries must use these
		/// constants.
		/// </summary>
		public const string LOGIN_KEY_TOAST_ACCESS_TOKEN = "accessToken";
		public const string LOGIN_KEY_TOAST_ACCESS_TOKEN_SECRET = "accessTokenSecret";
		public const string LOGIN_KEY_TOAST_EXPIRE_TIME = "expireTime";
		public const string LOGIN_KEY_TOAST_ERR_TYPE = "errType";

		public const string LOGIN_KEY_HG_WEB_TICKET = "webTicket";

		public const string LNCINFO_KEY_PLAYABLE = "playable";
		public const string LNCINFO_KEY_LOGINABLE = "loginable";
		public const string LNCINFO_KEY_STATE = "state";
		public const string LNCINFO_KEY_STATE_MSG = "stateMessage";
		public const string LNCINFO_KEY_SERVICE_DOMAIN = "serviceDomain";
		public const string LNCINFO_KEY_PHOTO_SERVER_URL = "photoServerUrl";
		public const string LNCINFO_KEY_GAME_SERVER_ADDRESS = "gameServerAddress";
		public const string LNCINFO_KEY_CS_URL = "csUrl";
		public const string LNCINFO_KEY_MAINTENANCE_URL = "maintenanceUrl";
		public const string LNCINFO_KEY_TOAST_AUTH_URL = "toastAuthUrl";

		public const string LNC_KEY_TOAST_CLIENT_ID = "toastClientId";
		public const string LNC_KEY_FB_APP_ID = "fbAppId";
		public const string LNC_KEY_FB_APP_SECRET = "fbAppSecret";
		public const string LNC_KEY_HG_APP_ID = "hgAppId";
		public const string LNC_KEY_HG_APP_SECRET = "hgAppSecret";

		public const string LNCINFO_KEY_ERR_CODE = "errorCode";
		public const string LNCINFO_KEY_ERR_MSG = "errorMessage";
		public const string LNC_KEY_KAKAO_CLIENT_ID = "kakaoClientId";
		public const string IMAGE_URL_KEY_PHOTO = "photoURL";
		public const string IMAGE_URL_KEY_THUMBNAIL = "thumbnailURL";

		public const string RESETTIME_KEY_RESETTIME = "resetTime";

		public const string ITEMINFO_KEY_STOREID = "storeId";
		public const string ITEMINFO_KEY_SENT_MEMBERNO = "sentMemberNo";
		public const string PAYMENTINFO_KEY_REQUESTID = "requestId";

		public const string FBPROFILEINFO_KEY_FIRST_NAME = "firstName";
		public const string FBPROFILEINFO_KEY_NAME = "name";
		public const string FBPROFILEINFO_KEY_USERID = "userId";
		public const string FBPROFILEINFO_KEY_GENDER = "gender";
		public const string FBPROFILEINFO_KEY_LOCALE = "locale";
		public const string FBPROFILEINFO_KEY_PHOTO_URL = "photoUrl";

		public const string FBPAYMENTINFO_KEY_PAYMENTID = "paymentId";
		public const string FBPAYMENTINFO_KEY_QUANTITY = "quantity";
		public const string FBPAYMENTINFO_KEY_STATUS = "status";
		public const string FBPAYMENTINFO_KEY_SIGNED_REQUEST = "signedRequest";
		/// <summary>
		/// These are the same strings as LNCINFO_KEY_ERR_CODE and LNCINFO_KEY_ERR_MSG, so the two
		/// sets are interchangeable as dictionary keys.
		/// </summary>
		public const string FBPAYMENTINFO_KEY_ERR_CODE = "errorCode";
		public const string FBPAYMENTINFO_KEY_ERR_MSG = "errorMessage";

		/// <summary>
		/// Returns true only when data is a JSON object that holds key. Null, arrays and scalar
		/// values all give false, so callers can probe nested blocks such as serverInfos without
		/// checking their type first.
		/// </summary>
		private static bool JsonDataContainsKey(JsonData data, string key)
		{
			bool result = false;

			if (data == null)
				return result;

			if (!data.IsObject) {
				return result;
			}
			
			IDictionary dictionary = (IDictionary)data;

			if (dictionary == null)
				return result;
			
			if (dictionary.Contains(key)) {
				result = true;
			}
			
			return result;
		}
		
		/// <summary>
		/// Builds the BI JSON object from seven fixed fields. osType is written as decimal text,
		/// the game and SDK versions are passed through, countrycode is always "ZZ", and the other
		/// three fields are empty strings. For example, osType 2, gameVer "1.0" and sdkVer "3.1"
		/// give os_no "2", game_ver "1.0" and platform_sdk_ver "3.1".
		/// </summary>
		public static string SerializeJSONBIData (int osType, string gameVer, string sdkVer)
		{
			//{"os_no":"", "telecom_cd":"", "game_ver":"", "platform_sdk_ver":"", "devicemodel":"", "countrycode":"", "marketcode":""}
			Dictionary<string, string> biInfo = new Dictionary<string, string>();
			biInfo.Add("os_no", osType.ToString());
			biInfo.Add("telecom_cd", "");
			biInfo.Add("game_ver", gameVer);
			biInfo.Add("platform_sdk_ver", sdkVer);
			biInfo.Add("devicemodel", "");
			biInfo.Add("countrycode", "ZZ");
			biInfo.Add("marketcode", "");

			return JsonMapper.ToJson(biInfo);
		}

		/// <summary>
		/// Flattens the launching reply to one level. Top-level state fields keep their names,
		/// while nested values are lifted out and renamed: serverInfos.PHOTO becomes
		/// photoServerUrl, and each idpInfo provider's channelId and channelSecret become that
		/// provider's app id and secret keys. Every output key is distinct, so no Add here can
		/// collide. Malformed JSON is not caught, and the exception from JsonMapper.ToObject
		/// reaches the caller.
		/// </summary>
		public static Dictionary<string, string> DeserializeJSONLaunchingInfo (string jsonData)
		{
			//{"playable": "Y", "state": "0", "stateMessage": "", "loginable": "Y"}
			Dictionary<string, string> launchingInfo = new Dictionary<string, string>();
			
			if(string.IsNullOrEmpty(jsonData)) return launchingInfo;

			JsonData jdata = JsonMapper.ToObject (jsonData);
			if (JsonDataContainsKey(jdata, LNCINFO_KEY_PLAYABLE)) {
				launchingInfo.Add (LNCINFO_KEY_PLAYABLE, (string)jdata [LNCINFO_KEY_PLAYABLE]);
			}
			if (JsonDataContainsKey(jdata, LNCINFO_KEY_LOGINABLE)) {
				launchingInfo.Add (LNCINFO_KEY_LOGINABLE, (string)jdata [LNCINFO_KEY_LOGINABLE]);
			}
			if (JsonDataContainsKey(jdata, LNCINFO_KEY_STATE)) {
				launchingInfo.Add (LNCINFO_KEY_STATE, (string)jdata [LNCINFO_KEY_STATE]);
			}
			if (JsonDataContainsKey(jdata, LNCINFO_KEY_STATE_MSG)) {
				launchingInfo.Add (LNCINFO_KEY_STATE_MSG, (string)jdata [LNCINFO_KEY_STATE_MSG]);
			}
			if (JsonDataContainsKey(jdata, LNCINFO_KEY_SERVICE_DOMAIN)) {
				launchingInfo.Add (LNCINFO_KEY_SERVICE_DOMAIN, (string)jdata [LNCINFO_KEY_SERVICE_DOMAIN]);
			}

			if (JsonDataContainsKey(jdata, LNCINFO_KEY_ERR_CODE)) {
				launchingInfo.Add (LNCINFO_KEY_ERR_CODE, (string)jdata [LNCINFO_KEY_ERR_CODE]);
			}
			if (JsonDataContainsKey(jdata, LNCINFO_KEY_ERR_MSG)) {
				launchingInfo.Add (LNCINFO_KEY_ERR_MSG, (string)jdata [LNCINFO_KEY_ERR_MSG]);
			}

			// PHOTO and GAMESVR are read only when serverInfos is itself an object. If it is
			// missing or not an object, both are skipped.
			if (JsonDataContainsKey(jdata, "serverInfos")) {
				JsonData serverInfos = jdata ["serverInfos"];
				if (JsonDataContainsKey(serverInfos, "PHOTO")) {
					string photoSvrUrl = (string)serverInfos ["PHOTO"];
					launchingInfo.Add (LNCINFO_KEY_PHOTO_SERVER_URL, photoSvrUrl);
				}
				if (JsonDataContainsKey(serverInfos, "GAMESVR")) {
					string gameSvrAddress = (string)serverInfos ["GAMESVR"];
					launchingInfo.Add (LNCINFO_KEY_GAME_SERVER_ADDRESS, gameSvrAddress);
				}
			}

			if (JsonDataContainsKey(jdata, "loginUrl")) {
				JsonData loginUrl = jdata ["loginUrl"];	
				if (JsonDataContainsKey(loginUrl, "toastLoginUrl")) {
					string toastAuthUrl = (string)loginUrl ["toastLoginUrl"];
					launchingInfo.Add (LNCINFO_KEY_TOAST_AUTH_URL, toastAuthUrl);
				}
			}

			if (JsonDataContainsKey(jdata, LNCINFO_KEY_CS_URL)) {
				launchingInfo.Add (LNCINFO_KEY_CS_URL, (string)jdata [LNCINFO_KEY_CS_URL]);
			}
			// The server field maintenanceInfoUrl is stored under maintenanceUrl, whereas csUrl
			// keeps its own name.
			if (JsonDataContainsKey(jdata, "maintenanceInfoUrl")) {
				launchingInfo.Add (LNCINFO_KEY_MAINTENANCE_URL, (string)jdata ["maintenanceInfoUrl"]);
			}

			// Each provider block is optional, and so is each field inside it, so a reply may
			// supply an app id without a secret.
			if (JsonDataContainsKey(jdata, "idpInfo")) {
				JsonData idpInfo = jdata ["idpInfo"];
				if (JsonDataContainsKey(idpInfo, "facebook")) {
					JsonData providerInfo = idpInfo ["facebook"];
					if (JsonDataContainsKey(providerInfo, "channelId"))
						launchingInfo.Add (LNC_KEY_FB_APP_ID, (string)providerInfo ["channelId"]);
					if (JsonDataContainsKey(providerInfo, "channelSecret"))
						launchingInfo.Add (LNC_KEY_FB_APP_SECRET, (string)providerInfo ["channelSecret"]);
				}
				if (JsonDataContainsKey(idpInfo, "hangame")) {
					JsonData providerInfo = idpInfo ["hangame"];
					if (JsonDataContainsKey(providerInfo, "channelId"))
						launchingInfo.Add (LNC_KEY_HG_APP_ID, (string)providerInfo ["channelId"]);
					if (JsonDataContainsKey(providerInfo, "channelSecret"))
						launchingInfo.Add (LNC_KEY_HG_APP_SECRET, (string)providerInfo ["channelSecret"]);
				}
				if (JsonDataContainsKey(idpInfo, "toast")) {
					JsonData toastInfo = idpInfo ["toast"];
					if (JsonDataContainsKey(toastInfo, "clientId"))
						launchingInfo.Add (LNC_KEY_TOAST_CLIENT_ID, (string)toastInfo ["clientId"]);
				}
			}

			return launchingInfo;
		}

		/// <summary>
		/// Renames the short fields pho and thm to photoURL and thumbnailURL. A reply that holds
		/// only pho yields a one-entry dictionary.
		/// </summary>
		public static Dictionary<string, string> DeserializeJSONImageURL (string jsonData)
		{
			Dictionary<string, string> imageInfo = new Dictionary<string, string>();
			
			if (string.IsNullOrEmpty (jsonData))
				return imageInfo;
			
			JsonData jdata = JsonMapper.ToObject (jsonData);

			if (JsonDataContainsKey (jdata, "pho"))
				imageInfo.Add (IMAGE_URL_KEY_PHOTO, (string)jdata ["pho"]);

			if (JsonDataContainsKey (jdata, "thm"))
				imageInfo.Add (IMAGE_URL_KEY_THUMBNAIL, (string)jdata ["thm"]);

			return imageInfo;
		}

		/// <summary>
		/// Renames the snake-case auth fields to the LOGIN_KEY_TOAST constants; for example,
		/// access_token becomes accessToken and expires_in becomes expireTime. The expiry is stored
		/// as the string the reply holds, with no conversion to a number or date.
		/// </summary>
		public static Dictionary<string, string> DeserializeJSONToastAuthInfo (string jsonData)
		{
			Dictionary<string, string> authInfo = new Dictionary<string, string>();
			
			if (string.IsNullOrEmpty (jsonData))
				return authInfo;
			
			JsonData jdata = JsonMapper.ToObject (jsonData);

			if (JsonDataContainsKey (jdata, "access_token"))
				authInfo.Add (LOGIN_KEY_TOAST_ACCESS_TOKEN, (string)jdata ["access_token"]);

			if (JsonDataContainsKey (jdata, "access_token_secret"))
				authInfo.Add (LOGIN_KEY_TOAST_ACCESS_TOKEN_SECRET, (string)jdata ["access_token_secret"]);

			if (JsonDataContainsKey (jdata, "expires_in"))
				authInfo.Add (LOGIN_KEY_TOAST_EXPIRE_TIME, (string)jdata ["expires_in"]);

			if (JsonDataContainsKey (jdata, "errorType"))
				authInfo.Add (LOGIN_KEY_TOAST_ERR_TYPE, (string)jdata ["errorType"]);
			
			return authInfo;
		}

		/// <summary>
		/// Unlike the other readers, this one always adds both accessToken and webTicket once the
		/// input is non-empty, storing null for an absent field. Callers can therefore index both
		/// keys without ContainsKey, but must handle null values.
		/// </summary>
		public static Dictionary<string, string> DeserializeTicketRenewalData (string jsonData)
		{
			Dictionary<string, string> ticketRenewalData = new Dictionary<string, string>();

			if (string.IsNullOrEmpty (jsonData))
				return ticketRenewalData;

			JsonData jdata = JsonMapper.ToObject (jsonData);
			
			string accessToken = null;
			string ticket = null;
			if (JsonDataContainsKey (jdata, "accesstoken"))
				accessToken = (string)jdata ["accesstoken"];
			
			if (JsonDataContainsKey (jdata, "webidentifier"))
				ticket = (string)jdata ["webidentifier"];

			ticketRenewalData.Add (LOGIN_KEY_TOAST_ACCESS_TOKEN, accessToken);
			ticketRenewalData.Add (LOGIN_KEY_HG_WEB_TICKET, ticket);

			return ticketRenewalData;
		}
	}
}
