/*
 * Holds SDK-wide settings and session values in a lazily created singleton and exposes them as
 * static properties. Most values live on the single instance, but the login flags are plain static
 * fields; with one instance this makes no difference to callers. Zone selects the server and
 * ticket-renewal addresses. ServiceDomain decides IsToastGame, OAuthProvider and the prefix that
 * MakeAuthTicket builds. SetMarketCode writes MarketCode and the write-only StoreId together.
 * OrangeWebRequest reads RequestTimeout, in seconds, as its cap on waiting for a connection.
 */
using System;
using Talvovik;
using CaldaNix.Internal.Network;

namespace CaldaNix.Internal
{
    class OrangeGameInfo
    {
        #region CONSTANT
        // STAGE
        private const string DOMAIN_LH_DEV_KR = "https://dev.lh.example:10193/lh";

        // ALPHA
        private const string DOMAIN_LH_ALPHA_KR = "https://alpha.lh.example:10193/lh";
        private const string DOMAIN_LH_ALPHA_JP = "https://10.32.14.26:10193/lh";

        // REAL
        private const string DOMAIN_LH_REAL_KR = "https://real.lh.example:10193/lh";
        private const string DOMAIN_LH_REAL_US = "https://us.lh.example:10193/lh";

        // ALPHA
        private const string DOMAIN_KIWI_ALPHA_KR = "https://alpha.renewal.example/identifier/toast/refresh";
        // REAL
        private const string DOMAIN_KIWI_REAL_KR = "https://renewal.example/identifier/toast/refresh";

        // POLICY PORT
        public const int POLICY_SERVER_PORT = 10843;

        // LOGIN TYPE
        public const string VAL_STR_DRAMETOR = "drametor";
        public const string VAL_STR_TOAST = "toast";
        public const string VAL_STR_GUEST = "guest";
        #endregion

        #region SINGLETON
        /// <summary>
        /// Created on the first read of Instance; every static accessor goes through it.
        /// </summary>
        private static OrangeGameInfo instance;

        public static OrangeGameInfo Instance {
            get {
                if (instance == null) {
                    instance = new OrangeGameInfo();
                }
                return instance;
            }
        }
        #endregion

        private readonly string sdkVersion = "2.48.0";

        #region SDK VERSION
        public static string SdkVersion {
            get {
                return Instance.sdkVersion;
            }
        }
        #endregion

        #region LOGGED IN
        /// <summary>
        /// A static field rather than an instance field, unlike most values here; with a single
        /// instance the effect is the same.
        /// </summary>
        private static bool isLoggedIn = false;
        public static bool IsLoggedIn {
            get{ return isLoggedIn; }
            set{ isLoggedIn = value; }
        }
        #endregion

        #region SERVICE
        private String serviceDomain = "";
        public static String ServiceDomain {
            get {
                return Instance.serviceDomain;
            }
            set {
                Instance.serviceDomain = value;
            }
        }

        /// <summary>
        /// ALPHA_KR is both the starting zone and the fallback that ServerAddress uses for any zone
        /// it does not list.
        /// </summary>
        private ServiceZone zone = ServiceZone.ALPHA_KR;
        public static ServiceZone Zone {
            get {
                return Instance.zone;
            }
            set {
                Instance.zone = value;
            }
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison against two domain values. The empty default
        /// gives false, so OAuthProvider returns the guest value until ServiceDomain is set.
        /// </summary>
        public static bool IsToastGame {
            get {
                if (ServiceDomain.Equals("TOASTGAME")) return true;
                else if (ServiceDomain.Equals("GLOBALGAME_ROYAL")) return true;
                else return false;
            }
        }
        #endregion

        #region GAME INFORMATION
        private int gameNo = 0;
        public static int GameNo {
            get {
                return Instance.gameNo;
            }
            set {
                Instance.gameNo = value;
            }
        }

        private string gameId = "";
        public static string GameId {
            get {
                return Instance.gameId;
            }
            set {
                Instance.gameId = value;
            }
        }

        private string gameVer = "";
        public static string GameVersion {
            get {
                return Instance.gameVer;
            }
            set {
                Instance.gameVer = value;
            }
        }
        #endregion

        #region LOGIN INFORMATION
        public static string OAuthProvider {
            get {
                // Returns only toast or guest, never drametor.
                return IsToastGame ? VAL_STR_TOAST : VAL_STR_GUEST;
            }
        }

        private LoginType loginType;
        public static LoginType LoginType {
            get {
                return Instance.loginType;
            }
            set {
                Instance.loginType = value;
            }
        }

        // Login Type (drametor, toast, guest)
        private static string loggedInType = null;
        /// <summary>
        /// Stored statically like isLoggedIn, and starts as null rather than empty.
        /// </summary>
        public static string LoggedInType
        {
            get { return loggedInType;  }
            set { loggedInType = value; }
        }

        // TOKEN OR NPSSGUID (for AUTO LOGIN)
        private String token = "";
        public static string Token {
            get {
                return Instance.token;
            }
            set {
                Instance.token = value;
            }
        }

        // TOKEN OR NPSSGUID (for AUTO LOGIN)
        private string authTicket = "";
        public static string AuthTicket {
            get {
                return Instance.authTicket;
            }
            set {
                Instance.authTicket = value;
            }
        }

        // GAME INFORMATION STRING
        private String gameInfoString = "";
        public static string GameInfoString {
            get {
                return Instance.gameInfoString;
            }
            set {
                Instance.gameInfoString = value;
            }
        }
        #endregion

        #region ETC
        // PLATFORM
        private Platform platform = Platform.None;
        public static Platform Platform {
            get {
                return Instance.platform;
            }
            set {
                Instance.platform = value;
            }
        }

        // CLIENT UDID
        private string clientUdid = "abcdefghij0123456789";
        public static string ClientUdid {
            get {
                return Instance.clientUdid;
            }
            set {
                Instance.clientUdid = value;
            }
        }

        // MARKET CODE
        private String marketCode = "";
        public static string MarketCode {
            get {
                return Instance.marketCode;
            }
            set {
                Instance.marketCode = value;
            }
        }

        // STORE ID
        private String storeId = "";
        /// <summary>
        /// Write-only; the only assignments shown are in SetMarketCode.
        /// </summary>
        public static String StoreId {
            set {
                Instance.storeId = value;
            }
        }

        // COUNTRY CODE, Drametor Only
        private string countryCode = "ZZ";
        /// <summary>
        /// Read-only with no setter, so it always returns its initial value.
        /// </summary>
        public static string CountryCode {
            get {
                return Instance.countryCode;
            }
        }

        // LOCAL IP ADDRESS
        private string localIpAddress = "";
        public static string LocalIpAddress {
            get {
                return Instance.localIpAddress;
            }
            set {
                Instance.localIpAddress = value;
            }
        }
        #endregion

        #region SERVICE INFORMATION
        /// <summary>
        /// DEV_KR, ALPHA_JP, REAL_KR and REAL_US each map to their own constant; ALPHA_KR and any
        /// other zone fall to the default.
        /// </summary>
        public static string ServerAddress {
            get {
                switch(Zone)
                {
                    case ServiceZone.DEV_KR:
                        return DOMAIN_LH_DEV_KR;

                    case ServiceZone.ALPHA_JP:
                        return DOMAIN_LH_ALPHA_JP;

                    case ServiceZone.REAL_KR:
                        return DOMAIN_LH_REAL_KR;
                    case ServiceZone.REAL_US:
                        return DOMAIN_LH_REAL_US;

                    default:
                        return DOMAIN_LH_ALPHA_KR;
                }
            }
        }

        /// <summary>
        /// Only REAL_KR maps to the real renewal address; DEV_KR, ALPHA_JP and every other zone,
        /// including REAL_US, get the alpha one.
        /// </summary>
        public static string TicketRenewalServerAddress {
            get {
                switch(Zone)
                {
                    case ServiceZone.DEV_KR:
                        return DOMAIN_KIWI_ALPHA_KR;

                    case ServiceZone.ALPHA_JP:
                        return DOMAIN_KIWI_ALPHA_KR;

                    case ServiceZone.REAL_KR:
                        return DOMAIN_KIWI_REAL_KR;

                    default:
                        return DOMAIN_KIWI_ALPHA_KR;
                }
            }
        }

        /// <summary>
        /// Read as seconds by OrangeWebRequest, which multiplies it by 1000; the default of 10
        /// allows up to 10000 ms.
        /// </summary>
        private int connectionTimeout = 10;
        public static int RequestTimeout {
            get {
                return Instance.connectionTimeout;
            }
        }

        /// <summary>
        /// Fixed at 120 with no setter.
        /// </summary>
        private int heartbeatInterval = 120;
        public static int HeartbeatInterval {
            get {
                return Instance.heartbeatInterval;
            }
        }

        /// <summary>
        /// 토큰 갱신에 실패했을 경우 서버에 보낼 메세지 주기
        /// </summary>
        private int renewalInterval = 120;
        public static int RenewalInterval {
            get {
                return Instance.renewalInterval;
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// Joins prefix, clientId and token with '^'. With ServiceDomain "TOASTGAME", clientId "c1"
        /// and token "t9", the result is "toast^c1^t9"; an unlisted domain gives "peldevio^c1^t9".
        /// </summary>
        public static string MakeAuthTicket(string token, string clientId)
        {
            string authTicket = null;
            string gameOsName = null;

            // The same two domains IsToastGame checks. Every other domain, including the empty
            // default, gets "peldevio".
            if (ServiceDomain.Equals("GLOBALGAME_ROYAL") || ServiceDomain.Equals("TOASTGAME"))
                gameOsName = VAL_STR_TOAST;
            else
                gameOsName = "peldevio";

            // If either argument is the empty string, authTicket stays null and null is returned.
            if (token != "" && clientId != "") {
                authTicket = string.Format("{0}^{1}^{2}",
                    gameOsName,
                    clientId,
                    token);
            }

            return authTicket;
        }

        /// <summary>
        /// Three of the four cases set both MarketCode and StoreId. A MarketType value not listed
        /// leaves both unchanged.
        /// </summary>
        public static void SetMarketCode(MarketType type)
        {
            switch(type) {
                case MarketType.FACEBOOK:
                    MarketCode = "GF";
                    StoreId = "FB";
                    break;
                case MarketType.GOOGLE:
                    MarketCode = "KG";
                    StoreId = "GG";
                    break;
                case MarketType.APPLE:
                    MarketCode = "KA";
                    StoreId = "AS";
                    break;
                case MarketType.HANGAME:
                    // HANGAME sets no store id, so any store id set by an earlier call stays in
                    // place.
                    MarketCode = "KH";
                    break;
            }
        }
        #endregion
    }
}
