/*
 * Entry facade for the SDK. Init checks its arguments once, then creates a GameObject holding
 * OrangeObject and builds the four Talvovik components. It next stores the configuration in the
 * static OrangeGameInfo, names the log component and initializes OrangeLink with the server
 * address. The read-only properties pass straight through to static OrangeGameInfo and PlayerInfo,
 * so they reflect shared state rather than this instance. GetComponent hands out the components by
 * interface type, and returns null for all of them before Init.
 */
using UnityEngine;
using Talvovik;
using CaldaNix.Internal;
using CaldaNix.Internal.Network;

namespace CaldaNix
{
    public class OrangeImpl
    {
        private ILaunching launching;
        private IAuth auth;
        private IPlayer player;
        private IProfile profile;
        
        /// <summary>
        /// Tracked per instance, while the configuration it guards is static.
        /// </summary>
        private bool isInitialized = false;

        public OrangeImpl()
        {
        }

		public bool IsLoggedIn
		{
			get 
			{
				return OrangeGameInfo.IsLoggedIn;
			}
		}

		public string LoggedInType
		{
			get
			{
				return OrangeGameInfo.LoggedInType;
			}
		}
				
		public long MemberNo
		{
			get
			{
				return PlayerInfo.MemberNo;
			}
		}
		
		public string Ticket
		{
			get
			{
				return OrangeGameInfo.AuthTicket;
			}
		}
		
		public string GameInfoString
		{
			get
			{
				return OrangeGameInfo.GameInfoString;
			}
		}
		
		public int GameNo
		{
			get
			{
				return OrangeGameInfo.GameNo;
			}
		}
		
		public string GameId
		{
			get
			{
				return OrangeGameInfo.GameId;
			}
		}
		
		public string GameVersion
		{
			get
			{
				return OrangeGameInfo.GameVersion;
			}
		}
		
		public string ServiceZone
		{
			get
			{
				return OrangeGameInfo.Zone.ToString();
			}
		}
		
        public bool Init(int gameNo, string gameId, string gameVer, MarketType market, ServiceZone zone, Platform platform)
        {
            // A repeated call returns true without applying the new arguments.
            if (isInitialized)
            {
                OrangeLog.Warn("Init() has already been called.");
                return true;
            }
            
            // A gameNo of zero or less, or an empty id or version, returns false before anything
            // is created.
            if (gameNo <= 0 || string.IsNullOrEmpty(gameId) || string.IsNullOrEmpty(gameVer))
            {
                OrangeLog.Error("Invalid parameter");
                return false;
            }
            
            CreateObject();
            LoadComponent();
            
            // initialize members
            SetConfiguration(gameNo, gameId, gameVer, market, zone, platform);
            
            // ComponentName set for Log.
            OrangeLog.ComponentName = "HSPUnitySDK";
			
			// set communication server address
			OrangeLink.Init(OrangeGameInfo.ServerAddress);
            
            isInitialized = true;
            
            return true;
        }
        
        public T GetComponent<T>()
        {
            var ctype = typeof(T);
            
            // Only an exact interface type matches; asking for a concrete component class falls
            // through to default.
            if (ctype == typeof(ILaunching))
                return (T)launching;
            else if (ctype == typeof(IAuth))
                return (T)auth;
            else if (ctype == typeof(IPlayer))
                return (T)player;
            else if (ctype == typeof(IProfile))
                return (T)profile;
            else
            {
                OrangeLog.Debug("Invalid generic type");
                // default(T) is null for the interface types, so callers get null rather than an
                // exception.
                return default(T);
            }
        }
        
        private void CreateObject()
        {
            GameObject orangeObj = new GameObject(OrangeObject.OBJECT_NAME);
            orangeObj.AddComponent(typeof(OrangeObject));
        }
        
        private void LoadComponent()
        {
            launching = new Talvovik.Component.Launching();
            auth = new Talvovik.Component.Auth();
            profile = new Talvovik.Component.Profile();
            player = new Talvovik.Component.Player();
        }
        
        private void SetConfiguration(int gameNo, string gameId, string gameVer, MarketType market, ServiceZone zone, Platform platform)
        {
            // Platform.None only logs an error; configuration still continues with it.
            if (platform == Platform.None)
                OrangeLog.Error("Not supported platform at HSP.");
            
            OrangeGameInfo.GameNo = gameNo;
            OrangeGameInfo.GameId = gameId;
            OrangeGameInfo.GameVersion = gameVer;
            OrangeGameInfo.Platform = platform;
            OrangeGameInfo.Zone = zone;
            OrangeGameInfo.SetMarketCode(market);
            OrangeGameInfo.ClientUdid = TalvovikUtil.CreateClientUdid();
        }
    }
}
