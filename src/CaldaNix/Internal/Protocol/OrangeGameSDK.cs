/*
 * Builds request messages for the account service and parses its replies, using message classes
 * that each write themselves to a binary stream and read themselves back. A caller creates an
 * AuthMessage, HeartbeatMessage or LaunchingMessage with a transaction id and, for the first two,
 * game and member numbers. A Make method fills a request: SetReqHeader stamps those ids, fixed
 * header versions and a time-zone JSON into the header, SetBiData adds device fields, and
 * Serialize turns the request into bytes through its Save. A Check method runs Deserialize, whose
 * Load rejects a wrong leading message id, and then compares the transaction id and status before
 * copying reply fields into the caller's ref arguments. Each IMessage writes and reads its fields
 * in one fixed order, and its sub-message flag decides whether a four-byte message id comes first.
 */
using System;
using System.IO;
using System.Net;
using System.Timers;

using UnityEngine;

using CaldaNix.Internal;
using CaldaNix.Internal.Protocol;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web ANSToastGuestLogin
    /// </summary>
    public sealed class AnsToastGuestLogin : IMessage
    {
        #region constructure & Destructure

        /// <summary>
        /// Starts as a top-level message, so Save writes the message id and Load expects one until
        /// SetSubMessageFlag(true) is called.
        /// </summary>
        public AnsToastGuestLogin()
        {
            bSubMessageFlag = false;
        }        

        #endregion constructure & Destructure

        #region Properties

        /// <summary>
        /// Identifier that Save writes before the fields while the message is top-level; Load
        /// throws when the first four bytes of the stream don't decode to this value.
        /// </summary>
        public const int nMsgID = 68008890;
        /// <summary>
        /// False means the message carries its own id on the wire; true means it is read or written
        /// without the id. Writer and reader must agree on this flag, or every later field is read
        /// four bytes off.
        /// </summary>
        private bool bSubMessageFlag = false;
        
        /// <summary>
        /// Header and member data are created up front, so a newly constructed reply can be passed
        /// straight to Load, which fills these objects in place through Serializer.LoadMessage.
        /// </summary>
        public AnsHeader header = new AnsHeader();
        public ToastLoginAnsMemberData memberData = new ToastLoginAnsMemberData();
        public string token = null; // token 
        public string returnMessage = null; // return message, empty string when the result is success, failure message when the result is failure 
        public string reserved = null;

        #endregion Properties

        #region Method

        /// <summary>
        /// Writes the id in network (big-endian) byte order through HostToNetworkOrder, so the
        /// bytes on the wire don't depend on the host's endianness; then writes the fields in the
        /// same order Load reads them.
        /// </summary>
        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            // The order header, member data, token, returnMessage, reserved is the wire layout.
            // Inserting, dropping or reordering a field here without the same change in Load
            // shifts every field that follows.
            Serializer.SaveMessage(stream, header);
            Serializer.SaveMessage(stream, memberData);
            Serializer.SaveString(stream, token, "utf-8");
            Serializer.SaveString(stream, returnMessage, "utf-8");
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // Reads four bytes and converts them back to host order. A reply of another
                // message type fails here with XDRException before any field is read, so the
                // caller gets an exception rather than a result code.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("AnsToastGuestLogin.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            Serializer.LoadMessage(stream, memberData);
            // The strings follow the nested header and member data and are decoded as UTF-8 in
            // declaration order.
            token = Serializer.LoadString(stream, "utf-8");
            returnMessage = Serializer.LoadString(stream, "utf-8");
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        /// <summary>
        /// Set this before Save or Load when the message is nested inside another, so that no id is
        /// written or expected.
        /// </summary>
        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web ANSToastLoginByOAuth
    /// </summary>
    public sealed class AnsToastLoginByOAuth : IMessage
    {
        #region constructure & Destructure

        /// <summary>
        /// Same top-level default as the other messages: the id is written and checked until the
        /// flag is changed.
        /// </summary>
        public AnsToastLoginByOAuth()
        {
            bSubMessageFlag = false;
        }        

        #endregion constructure & Destructure

        #region Properties

        /// <summary>
        /// Identifier that Load checks on a top-level reply; a guest-login reply fed to this class
        /// fails that check and throws.
        /// </summary>
        public const int nMsgID = 209601722;
        private bool bSubMessageFlag = false;
        
        public AnsHeader header = new AnsHeader();
        public ToastLoginAnsMemberData memberData = new ToastLoginAnsMemberData();
        public string token = null; // token 
        /// <summary>
        /// Unlike the guest-login reply, this layout carries the OAuth access token between token
        /// and returnMessage, so the two reply types aren't interchangeable on the wire.
        /// </summary>
        public string oAuthAccessToken = null; // OAuth 
        public string returnMessage = null; // return message, empty string when the result is success, failure message when the result is failure 
        public string reserved = null; // Reserved

        #endregion Properties

        #region Method

        /// <summary>
        /// Writes the optional id, then header, member data and the four strings in the order Load
        /// reads them.
        /// </summary>
        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
            Serializer.SaveMessage(stream, memberData);
            Serializer.SaveString(stream, token, "utf-8");
            // Position matters: oAuthAccessToken sits between token and returnMessage, matching
            // Load.
            Serializer.SaveString(stream, oAuthAccessToken, "utf-8");
            Serializer.SaveString(stream, returnMessage, "utf-8");
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A leading id that doesn't equal nMsgID means the bytes belong to another
                // message, and reading stops with an exception.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("AnsToastLoginByOAuth.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            Serializer.LoadMessage(stream, memberData);
            token = Serializer.LoadString(stream, "utf-8");
            // Read in the same slot Save writes it; reading it after returnMessage would swap the
            // two values.
            oAuthAccessToken = Serializer.LoadString(stream, "utf-8");
            returnMessage = Serializer.LoadString(stream, "utf-8");
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web ANSToastLogout
    /// </summary>
    public sealed class AnsToastLogout : IMessage
    {
        #region constructure & Destructure

        /// <summary>
        /// Starts as a top-level message, so Save and Load handle the leading id.
        /// </summary>
        public AnsToastLogout()
        {
            bSubMessageFlag = false;
        }        

        #endregion constructure & Destructure

        #region Properties

        /// <summary>
        /// Identifier checked by Load while the sub-message flag is false.
        /// </summary>
        public const int nMsgID = 120897802;
        private bool bSubMessageFlag = false;
        
        public AnsHeader header = new AnsHeader();
        public string returnMessage = null; // return message, empty string when the result is success, failure message when the result is failure 

        #endregion Properties

        #region Method

        /// <summary>
        /// The logout reply has the shortest layout: optional id, header, then returnMessage only.
        /// </summary>
        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
            Serializer.SaveString(stream, returnMessage, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A mismatched id throws XDRException instead of loading a partial reply.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("AnsToastLogout.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            // returnMessage is loaded here but CheckAnsToastLogout returns only the header check,
            // so this text isn't passed on to its caller.
            returnMessage = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// API message sending class
    /// for Web API
    /// </summary>
    internal class AuthMessage : Message
    {

#region Method

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="transactionID">Message transaction ID</param>
        /// <param name="gameNo">Game number</param>
        /// <param name="memberNo">MemberNo of current player</param>
        public AuthMessage(long transactionID, int gameNo, long memberNo)
        {
            // These ids go into the base properties that SetReqHeader copies into every request
            // header; CheckServerResponse later accepts a reply only if its transaction id equals
            // transactionID given here.
            TransactionId = transactionID;
            GameNo = gameNo;
            PlayerMemberNo = memberNo;
        } //AuthMessage

#region PELDEVIO auth message handler

#region PELDEVIO login by the OAuth Provider such as FB, Google, Naver, etc.

        /// <summary>
        /// Picks the target by the object's runtime type: a PeldevioLoginReqOAuthData or
        /// ToastLoginReqOAuthData gets the consumer key, secret and token, and any other type is
        /// left unchanged. GetType is called on the argument, so a null reference throws
        /// NullReferenceException.
        /// </summary>
        private void SetOAuthData<T>(ref T oauthData, string appId, string appSecret, string token) 
        {
            // PELDEVIO login
            if (oauthData.GetType() == typeof(PeldevioLoginReqOAuthData))
            {
                // The cast yields the same object the request holds, so the assignments below
                // change the request's OAuth data directly.
                PeldevioLoginReqOAuthData oAuthData = oauthData as PeldevioLoginReqOAuthData;
                oAuthData.consumerKey = appId;
                oAuthData.consumerKeySecret = appSecret;
                oAuthData.token = token;
            }
            // TOAST login
            else if (oauthData.GetType() == typeof(ToastLoginReqOAuthData))
            {
                ToastLoginReqOAuthData oAuthData = oauthData as ToastLoginReqOAuthData;
                oAuthData.consumerKey = appId;
                oAuthData.consumerKeySecret = appSecret;
                oAuthData.token = token;
            }
        }

        /// <summary>
        /// Dispatches on runtime type like SetOAuthData and copies client details from
        /// OrangeGameInfo into the BI data. Only the six fields below are set; for
        /// PeldevioLoginReqBiData the rest keep their initializer value of null until something else
        /// assigns them. A null argument throws because GetType is called on it.
        /// </summary>
        private void SetBiData<T>(ref T biData) 
        {
            // PELDEVIO login
            if (biData.GetType() == typeof(PeldevioLoginReqBiData))
            {
                PeldevioLoginReqBiData biData_ = biData as PeldevioLoginReqBiData;
                biData_.clientIP = OrangeGameInfo.LocalIpAddress; // Local IP
                biData_.countryCode = OrangeGameInfo.CountryCode;
                biData_.gameClientVersion = OrangeGameInfo.GameVersion;
                // The platform value is stored as its integer form, because the BI data's osNo
                // field is an int.
                biData_.osNo = (int)OrangeGameInfo.Platform;
                biData_.marketCode = OrangeGameInfo.MarketCode;
                biData_.gameUUID = OrangeGameInfo.ClientUdid;
            }
            // TOAST login
            else if (biData.GetType() == typeof(ToastLoginReqBiData))
            {
                ToastLoginReqBiData biData_ = biData as ToastLoginReqBiData;
                biData_.clientIP = OrangeGameInfo.LocalIpAddress; // Local IP
                biData_.countryCode = OrangeGameInfo.CountryCode;
                biData_.gameClientVersion = OrangeGameInfo.GameVersion;
                biData_.osNo = (int)OrangeGameInfo.Platform;
                biData_.marketCode = OrangeGameInfo.MarketCode;
                biData_.gameUUID = OrangeGameInfo.ClientUdid;
            }
        } // SetBIData


        /// <summary>
        /// Make ReqPeldevioGuestLogin message
        /// </summary>
        /// <param name="serviceDomain">Orange service domain</param>
        /// <param name="clientId">Orange service client's identifier</param>
        /// <param name="clientUuid">Client UUID(Client's unique key genereated by Orange system)</param>
        /// <returns>Serialized message</returns>
        public byte[] MakeReqPeldevioGuestLogin(string serviceDomain, 
                                       string clientId, 
                                       string clientUuid)
            {
                // A fresh request object, so nothing from a previous login carries over.
                ReqPeldevioGuestLogin req = new ReqPeldevioGuestLogin();
                // The header gets the game number, transaction id and member number given to the
                // constructor, plus fixed versions and the time-zone JSON.
                SetReqHeader(ref req.header);
                SetBiData<PeldevioLoginReqBiData>(ref req.biData);

                req.serviceDomain = serviceDomain;
                req.clientID = clientId;
                // The game number is sent twice: in the header and in the body.
                req.gameNo = GameNo;
                // The endpoint is a fixed literal here, not a parameter, so every guest login from
                // this method goes out with "client".
                req.endpoint = "client";
                req.clientUUID = clientUuid;
            
                // The returned bytes come from Serialize, which lets the request's Save write the
                // message id and every field.
                return Serialize(req);
            }

        /// <summary>
        /// Check ansPeldevioGuestLogin message
        /// </summary>
        /// <param name="resBytes">(IN) received data packet</param>
        /// <param name="memberNo">Unique member number of login user(out)</param>
        /// <param name="nickname">Nickname of login user(out)</param>
        /// <param name="photoURL">Photo URL of login user(out)</param>
        /// <param name="thumbnailURL">Thumbnail URL of login user(out)</param>
        /// <param name="token">Orange service access token of login user(out)</param>
        /// <returns>Error code</returns>
        public OrangeResult CheckAnsPeldevioGuestLogin(byte[] resBytes, 
                                              ref long memberNo, 
                                              ref string nickname, 
                                              ref string photoURL, 
                                              ref string thumbnailURL, 
                                              ref string token)
            {
                // Deserialize throws if the bytes begin with a different message id, so only a
                // reply of the right type reaches the header check below.
                AnsPeldevioGuestLogin ans = Deserialize<AnsPeldevioGuestLogin>(resBytes);
                OrangeResult result = CheckServerResponse(ans.header);

                // The ref outputs are assigned only when the transaction id matches and the server
                // status is success. On failure they keep whatever the caller passed in, so
                // callers must test the result before using them.
                if (result.IsSuccess()) 
                {
                    token = ans.token;
                    memberNo = ans.memberData.memberNo;
                    nickname = ans.memberData.nickname;
                    photoURL = ans.memberData.photoURL;
                    thumbnailURL = ans.memberData.thumbnailURL;
                } 

                return result;
            }

        /// <summary>
        /// Make ReqToastGuestLogin message
        /// </summary>
        /// <param name="serviceDomain">Orange service domain</param>
        /// <param name="clientId">Orange service client's identifier</param>
        /// <param name="clientUuid">Client UUID(Client's unique key genereated by Orange system)</param>
        /// <returns>Serialized message</returns>
        public byte[] MakeReqToastGuestLogin(string serviceDomain, 
                                       string clientId, 
                                       string oAuthProvider, 
                                       string clientUuid)
            {
                // Same steps as the PELDEVIO guest login, but with the TOAST request and BI data types
                // and an extra OAuth provider field.
                ReqToastGuestLogin req = new ReqToastGuestLogin();
                SetReqHeader(ref req.header);
                SetBiData<ToastLoginReqBiData>(ref req.biData);

                req.serviceDomain = serviceDomain;
                req.clientID = clientId;
                req.gameNo = GameNo;
                req.endpoint = "client";
                // The provider string is passed through unchanged; this method doesn't check it.
                req.oAuthProvider = oAuthProvider;
                req.clientUUID = clientUuid;
            
                return Serialize(req);
            }

        /// <summary>
        /// Check ansToastGuestLogin message
        /// </summary>
        /// <param name="resBytes">(IN) received data packet</param>
        /// <param name="memberNo">Unique member number of login user(out)</param>
        /// <param name="nickname">Nickname of login user(out)</param>
        /// <param name="photoURL">Photo URL of login user(out)</param>
        /// <param name="thumbnailURL">Thumbnail URL of login user(out)</param>
        /// <param name="token">Orange service access token of login user(out)</param>
        /// <returns>Error code</returns>
        public OrangeResult CheckAnsToastGuestLogin(byte[] resBytes, 
                                              ref long memberNo, 
                                              ref string nickname, 
                                              ref string photoURL, 
                                              ref string thumbnailURL, 
                                              ref string token)
            {
                // A reply whose leading id isn't the TOAST guest-login id throws here rather than
                // returning a failure result.
                AnsToastGuestLogin ans = Deserialize<AnsToastGuestLogin>(resBytes);
                OrangeResult result = CheckServerResponse(ans.header);

                // Outputs are copied only on success, as in the PELDEVIO variant.
                if (result.IsSuccess()) 
                {
                    token = ans.token;
                    memberNo = ans.memberData.memberNo;
                    nickname = ans.memberData.nickname;
                    photoURL = ans.memberData.photoURL;
                    thumbnailURL = ans.memberData.thumbnailURL;
                } 

                return result;
            }

        /// <summary>
        /// Make ReqToastLogin message
        /// </summary>
        /// <param name="appId">Consumer key for OAuth</param>
        /// <param name="appSecret">Consumer key secret for OAuth</param>
        /// <param name="oAuthAccessToken">OAuth access token</param>
        /// <param name="serviceDomain">Orange service domain</param>
        /// <param name="clientId">Orange service client's identifier</param>
        /// <param name="oAuthProvider">OAuth provider such as facebook, google, etc</param>
        /// <returns>Serialized message</returns>
        public byte[] MakeReqToastLogin(string appId, 
                                   string appSecret,
                                   string oAuthAccessToken,
                                   string serviceDomain, 
                                   string clientId,
                                   string oAuthProvider)
            {
                // A social login: OAuth credentials travel inside the request's OAuth data, while
                // identification and device details go in the header and BI data.
                ReqToastLoginByOAuth req = new ReqToastLoginByOAuth();
                SetReqHeader(ref req.header);
                // appId, appSecret and oAuthAccessToken become consumerKey, consumerKeySecret and
                // token; any other OAuth data fields keep the values the request object was
                // created with.
                SetOAuthData<ToastLoginReqOAuthData>(ref req.oAuthData, appId, appSecret, oAuthAccessToken);

                SetBiData<ToastLoginReqBiData>(ref req.biData);

                req.serviceDomain = serviceDomain;
                req.clientID = clientId;
                req.gameNo = GameNo;
                req.endpoint = "client";
                // The provider names which OAuth service issued the access token carried in the
                // OAuth data above.
                req.oAuthProvider = oAuthProvider;
            
                return Serialize(req);
            }

        /// <summary>
        /// Check ansToastLogin message
        /// </summary>
        /// <param name="resBytes">(IN) received data packet</param>
        /// <param name="memberNo">Unique member number of login user(out)</param>
        /// <param name="nickname">Nickname of login user(out)</param>
        /// <param name="photoURL">Photo URL of login user(out)</param>
        /// <param name="thumbnailURL">Thumbnail URL of login user(out)</param>
        /// <param name="token">Orange service access token of login user(out)</param>
        /// <returns>Error code</returns>
        public OrangeResult CheckAnsToastLogin(byte[] resBytes, 
                                              ref long memberNo, 
                                              ref string nickname, 
                                              ref string photoURL, 
                                              ref string thumbnailURL, 
                                              ref string token)
            {
                // The reply type here is AnsToastLoginByOAuth. Its extra oAuthAccessToken field is
                // read during Load but isn't copied into any output.
                AnsToastLoginByOAuth ans = Deserialize<AnsToastLoginByOAuth>(resBytes);
                OrangeResult result = CheckServerResponse(ans.header);

                // Same rule as the other checks: ref outputs change only on a successful, matching
                // reply.
                if (result.IsSuccess()) 
                {
                    token = ans.token;
                    memberNo = ans.memberData.memberNo;
                    nickname = ans.memberData.nickname;
                    photoURL = ans.memberData.photoURL;
                    thumbnailURL = ans.memberData.thumbnailURL;
                } 

                return result;
            }

        /// <summary>
        /// Make ReqToastLogout message
        /// </summary>
        /// <param name="serviceDomain">Orange hostname to connect for login</param>
        /// <param name="clientId">Orange service client's indicator</param>
        /// <param name="token">Orange service access token</param>
        /// <returns>Serialized message</returns>
        public byte[] MakeReqToastLogout(string serviceDomain, 
                                        string clientId, 
                                        string token)
            {
                // Logout reuses the TOAST BI data type. The body carries the service domain,
                // client id and token but no game number or endpoint, so the game number reaches
                // the server only through the header.
                ReqToastLogout req = new ReqToastLogout();
                SetReqHeader(ref req.header);
                SetBiData<ToastLoginReqBiData>(ref req.biData);

                req.serviceDomain = serviceDomain;
                req.clientID = clientId;
                req.token = token;

                return Serialize(req);
            }

        /// <summary>
        /// Check ansToastLogout message
        /// </summary>
        /// <param name="resBytes">(IN) received data packet</param>
        /// <returns>Error code</returns>
        public OrangeResult CheckAnsToastLogout(byte[] resBytes)
        {
            // Only the header decides the result; there is no other output to copy.
            AnsToastLogout ans = Deserialize<AnsToastLogout>(resBytes);
            OrangeResult result = CheckServerResponse(ans.header);

            return result;
        }

#endregion TOAST auth message handler
            
#endregion PELDEVIO auth message handler

#endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Unity message sending class
    /// for Heartbeat
    /// </summary>
    internal class HeartbeatMessage : Message
    {

#region Method

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="transactionID">Message transaction ID</param>
        /// <param name="gameNo">Game number</param>
        /// <param name="memberNo">MemberNo of current player</param>
        public HeartbeatMessage(long transactionID, int gameNo, long memberNo)
        {
            // Sets the same three ids as AuthMessage, so heartbeat headers identify the same game,
            // member and transaction.
            TransactionId = transactionID;
            GameNo = gameNo;
            PlayerMemberNo = memberNo;
        } //HeartbeatMessage

        /// <summary>
        /// Builds a heartbeat request with a standard header and a JSON extra-data string made from
        /// the OS type, game version and SDK version. No Check method exists in this class, so
        /// replies to it aren't parsed here.
        /// </summary>
        public byte[] MakeReqHeartbeat(int osType, string gameVersion, string sdkVersion)
        {
            ReqHeartBeat2 req = new ReqHeartBeat2();
            SetReqHeader(ref req.header);
            // The three arguments go into the request only through this JSON string; they aren't
            // placed in the header.
            req.extraDataInfo = JsonSerializer.SerializeJSONBIData(osType, gameVersion, sdkVersion);
            return Serialize(req);
        }

#endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web IdpInfo
    /// </summary>
    public sealed class IdpInfo : IMessage
    {
        #region constructure & Destructure

        /// <summary>
        /// Starts top-level, so the id is written and checked until the flag is set.
        /// </summary>
        public IdpInfo()
        {
            bSubMessageFlag = false;
        }        

        #endregion constructure & Destructure

        #region Properties

        /// <summary>
        /// Identifier Load checks while the sub-message flag is false.
        /// </summary>
        public const int nMsgID = 91724554;
        private bool bSubMessageFlag = false;
        
        public string idpCode = null; // Idp Code 
        public string idpId = null; // Idp Id 
        /// <summary>
        /// The only non-string field in this message; its position between idpId and reserved is
        /// part of the layout.
        /// </summary>
        public bool expose = default(bool); // Is it in the opened list 
        public string reserved = null;

        #endregion Properties

        #region Method

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveString(stream, idpCode, "utf-8");
            Serializer.SaveString(stream, idpId, "utf-8");
            // Written with the serializer's boolean encoding; Load must read it at the same point
            // with LoadBoolean.
            Serializer.SaveBoolean(stream, expose);
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A mismatched id throws XDRException before any field is read.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("IdpInfo.Load() - Invalid message identifier");
                }
            }
            idpCode = Serializer.LoadString(stream, "utf-8");
            idpId = Serializer.LoadString(stream, "utf-8");
            expose = Serializer.LoadBoolean(stream);
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Unity message sending class
    /// for Launching
    /// </summary>
    internal class LaunchingMessage : Message
    {
#region Method

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="transactionID">Message transaction ID</param>
        public LaunchingMessage(long transactionID)
        {
            // Only the transaction id is set. GameNo and PlayerMemberNo keep their default of
            // zero, which is harmless because these requests don't go through SetReqHeader.
            TransactionId = transactionID;
        } //LaunchingMessage

        /// <summary>
        /// Make REQ_GET_LAUNCHING_INFO message
        /// </summary>
        /// <param name="reqInfo">Requested string</param>
        /// <returns>message</returns>
        public byte[] MakeReqLoadLaunchingInfo(string reqInfo)
        {
            // This request has no shared header; the transaction id is placed directly on the
            // request object so the reply can be matched against it.
            ReqGetLaunchingInfo req = new ReqGetLaunchingInfo();
            req.transactionId = TransactionId;
            req.reqInfo = reqInfo;
            return Serialize(req);
        }

        /// <summary>
        /// Check ansGetLaunchingInfo message
        /// </summary>
        /// <param name="resBytes">(IN) received data packet</param>
        /// <param name="response">Response string</param>
        /// <returns>Error code</returns>
        public OrangeResult CheckAnsLoadLaunchingInfo(byte[] resBytes, ref String response)
        {
            // A reply with a different leading message id throws here instead of returning a
            // result code.
            AnsGetLaunchingInfo ans = Deserialize<AnsGetLaunchingInfo>(resBytes);

            // Only the transaction id is checked; this reply has no status field to test. Example:
            // a request sent with id 7 and a reply carrying 8 returns the not-matching failure.
            if (TransactionId != ans.transactionId)            
            {
                return new OrangeResult((int)ResultCode.RESULT_NOT_EQUAL_TRANSACTION_ID);
            }

            // response is assigned only after the ids match; on a mismatch the caller's string is
            // left as it was.
            response = ans.ansInfo;
            return new OrangeResult((int)ResultCode.RESULT_SUCCESS);
        }

#endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// API message sending class
    /// basic interface for Web API
    /// </summary>
    internal class Message
    {
        /// <summary>
        /// Backing fields for the protected properties; subclasses set them in their constructors
        /// and the header and reply checks read them.
        /// </summary>
        private long transactionId;
        private int gameNo;
        private long playerMemberNo;
        /// <summary>
        /// Initialize
        /// </summary>
        protected Message() {}

#region Properties       

        /// <summary>
        /// Set once per message object by the subclass constructor; every request header and reply
        /// check on that object uses this value.
        /// </summary>
        protected long TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        } // TransactionId

        protected int GameNo
        {
            get { return gameNo; }
            set { gameNo = value; }
        } // GameNo

        protected long PlayerMemberNo
        {
            get { return playerMemberNo; }
            set { playerMemberNo = value; }
        } // PlayerMemberNo

#endregion Properties

#region Private Method

        /// <summary>
        /// Simple implementation of GetUTCOffset().
        /// </summary>
        /// <returns>UTC Offset in string</returns>
        private String GetUTCOffset()
        {
            // Builds text such as "UTC+09:00" from the local time zone's current offset, turned
            // into text and split on colons.
            TimeZone tz = TimeZone.CurrentTimeZone;
            // For a positive offset the TimeSpan text looks like "09:00:00" and for a negative one
            // "-05:00:00", so the pieces are hours, minutes and seconds, with a leading minus only
            // on negative values.
            String[] offsets = tz.GetUtcOffset(DateTime.Now).ToString().Split(':');

            // Defaults used when the split yields unexpected pieces, so the result is always well
            // formed, at worst "UTC+00:00".
            String hour = "+00";
            String min = "00";

            // Needs at least hours, minutes and seconds; fewer pieces leave the defaults in place.
            if(offsets.Length > 2)
            {
                // Two characters means no sign, so a plus is added: "09" becomes "+09". A zero
                // offset, "00:00:00", becomes "+00".
                if (offsets[0].Length == 2)
                {
                    hour = "+" + offsets[0];
                }
                else if (offsets[0].Length == 3)
                {
                    hour = offsets[0];
                }

                // Minutes are used only when they are two digits: "30" from "05:30:00" gives
                // "UTC+05:30".
                if (offsets[1].Length == 2)
                {
                    min = offsets[1];
                }
            }

            // Example: an offset of minus five hours gives "-05:00:00", then hour "-05" and min
            // "00", and so "UTC-05:00".
            return String.Format("UTC{0}:{1}", hour, min);
        }   //GetUTCOffset

        /// <summary>
        /// Make a JSON string of timezone 
        /// </summary>
        /// <returns>JSON string of timezone</returns>
        private String GetTimeZoneJSONFormat()
        {
            // Example output: {"timezone":"UTC+09:00"}. The offset string holds only letters,
            // digits, signs and a colon, so plain concatenation yields valid JSON without
            // escaping.
            return "{\"timezone\":\"" + GetUTCOffset() + "\"}";
        }   //GetTimeZoneJSONFormat

        /// <summary>
        /// Every AuthMessage and HeartbeatMessage request goes through here, so the protocol
        /// versions and the id fields are the same across all their requests.
        /// </summary>
        protected void SetReqHeader(ref ReqHeader req)
        {       
            req.verMajor = 1; // Header Major Version 
            req.verMinor = 3; // Header Minor Version 
            req.verProtocol = 2; // Header Protocol Version 
            req.osNo = (int)OrangeGameInfo.Platform; // OS Type o- iOS, 1-AOS 
            req.gameNo = GameNo; // Game ID
            req.transactionId = TransactionId; // Transaction ID 
            req.memberNo = PlayerMemberNo; // member ID 
            // Left empty on every request built through this method.
            req.authTicket = ""; // Authentication ticket issued by api-server's "authorize" function. It's set only when SSO function executed. 
            // The reserved field carries the player's time zone as JSON; it is worked out again on
            // each call, so a change of system time zone shows up in the next request.
            req.reserved = GetTimeZoneJSONFormat(); // Reserved - used for player's time zone
        }

        /// <summary>
        /// Gives a single result for a reply header: a transaction-id mismatch first, then a
        /// non-success status, else success.
        /// </summary>
        protected OrangeResult CheckServerResponse(AnsHeader ans)        
        {
            // Checked before the status, so a reply for another transaction is rejected even if it
            // reports success. Example: request 42, reply 43 with status 0 gives the not-matching
            // failure.
            if (TransactionId != ans.transactionId)
            {
                OrangeLog.Debug(string.Format("The transaction ID is different. Req ID :{0}, Ans ID :{1}",
                    TransactionId, ans.transactionId));

                return new OrangeResult((int)ResultCode.RESULT_NOT_EQUAL_TRANSACTION_ID);                
            }

            // Any status other than zero counts as a server failure.
            if (RESULT_SUCCESS_SERVER_RESPONSE != ans.status)
            {
                OrangeLog.Debug(string.Format("Server response failure. Server error code : {0}", ans.status));
                // The server's own status code is passed into the result so the caller can see why
                // the server refused.
                return new OrangeResult((int)ResultCode.RESULT_SERVER_ERROR, null, ans.status);
            }

            return new OrangeResult((int)ResultCode.RESULT_SUCCESS);
        }

        /// <summary>
        /// Lets the message write itself, including its id when it isn't a sub-message, and returns
        /// the bytes written as the serialized bytes.
        /// </summary>
        protected byte[] Serialize(IMessage req)
        {
            MemoryStream writeStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(writeStream);
            req.Save(writer);

            return writeStream.ToArray();
        }

        /// <summary>
        /// Requires a parameterless constructor so a blank message can be created and then filled
        /// by its own Load. Load throws XDRException on a wrong leading id, and a null array throws
        /// when its Length is read.
        /// </summary>
        protected T Deserialize<T>(byte[] response) where T : IMessage ,new()
        {
            T ans = new T();
            // Reads the whole array from offset zero; trailing bytes after the message's last
            // field are ignored, because Load stops after reading its fields.
            MemoryStream readStream = new MemoryStream(response, 0, response.Length);
            BinaryReader b_reader = new BinaryReader(readStream);
            ans.Load(b_reader);
            
            return ans;
        }

        /// <summary>
        /// Status value that CheckServerResponse treats as success; every other status is reported
        /// as a server failure.
        /// </summary>
        protected readonly int RESULT_SUCCESS_SERVER_RESPONSE = 0;

#endregion Protected Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web PeldevioLoginAnsMemberData
    /// </summary>
    public sealed class PeldevioLoginAnsMemberData : IMessage
    {
        #region constructure & Destructure

        /// <summary>
        /// Starts top-level; when this member data is written inside a login reply, its id is
        /// handled according to this flag.
        /// </summary>
        public PeldevioLoginAnsMemberData()
        {
            bSubMessageFlag = false;
        }        

        #endregion constructure & Destructure

        #region Properties

        /// <summary>
        /// Identifier Load checks when this data is read on its own rather than nested.
        /// </summary>
        public const int nMsgID = 31392442;
        private bool bSubMessageFlag = false;
        
        /// <summary>
        /// The member number is the only numeric field and comes first in the layout, ahead of the
        /// eight strings.
        /// </summary>
        public long memberNo = default(long); // MemberNo 
        public string birth = null; // birth date
        public string oAuthProvider = null; // oauth provider 
        public string oAuthUserID = null; // oauth id 
        public string nickname = null; // nickname 
        public string photoURL = null; // user photo url
        public string thumbnailURL = null; // user thumnail image url
        public string idType = null;
        public string reserved = null; // reserved 

        #endregion Properties

        #region Method

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            // Written through the serializer's long encoding; Load reads it back with LoadLong at
            // the same position.
            Serializer.SaveLong(stream, memberNo);
            Serializer.SaveString(stream, birth, "utf-8");
            Serializer.SaveString(stream, oAuthProvider, "utf-8");
            Serializer.SaveString(stream, oAuthUserID, "utf-8");
            Serializer.SaveString(stream, nickname, "utf-8");
            Serializer.SaveString(stream, photoURL, "utf-8");
            Serializer.SaveString(stream, thumbnailURL, "utf-8");
            Serializer.SaveString(stream, idType, "utf-8");
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A wrong id throws before memberNo is read.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("PeldevioLoginAnsMemberData.Load() - Invalid message identifier");
                }
            }
            // Fields are read in exactly the order Save writes them; idType comes between
            // thumbnailURL and reserved.
            memberNo = Serializer.LoadLong(stream);
            birth = Serializer.LoadString(stream, "utf-8");
            oAuthProvider = Serializer.LoadString(stream, "utf-8");
            oAuthUserID = Serializer.LoadString(stream, "utf-8");
            nickname = Serializer.LoadString(stream, "utf-8");
            photoURL = Serializer.LoadString(stream, "utf-8");
            thumbnailURL = Serializer.LoadString(stream, "utf-8");
            idType = Serializer.LoadString(stream, "utf-8");
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web PeldevioLoginReqBiData
    /// </summary>
    public sealed class PeldevioLoginReqBiData : IMessage
    {
        #region constructure & Destructure

        /// <summary>
        /// Starts top-level with the id written and checked; set the flag when this data is
        /// embedded in a login request.
        /// </summary>
        public PeldevioLoginReqBiData()
        {
            bSubMessageFlag = false;
        }        

        #endregion constructure & Destructure

        #region Properties

        /// <summary>
        /// Identifier Load checks while the sub-message flag is false.
        /// </summary>
        public const int nMsgID = 95151610;
        private bool bSubMessageFlag = false;
        
        public string gameClientVersion = null; // Client Version 
        public string marketCode = null; // Mark Code 
        public string hspVersion = null; // SDK Version 
        public string networkingType = null; // Network type, LAN, WiFi, 3G, 2G 
        public string deviceOS = null; // Device OS (Android 4.4.2) 
        public string deviceModel = null; // Device Model (SHW-M250s, iPhone, etc) 
        public string telecom = null; // Telecom Name 
        public string clientIP = null; // Ip Address 
        public string countryCode = null; // User Setting Country(KR, US, etc) 
        /// <summary>
        /// The one integer among thirteen strings; its slot after countryCode is part of the
        /// layout. SetBiData fills it from the platform value.
        /// </summary>
        public int osNo = default(int); // Os Type (web:0, ios:1, andoid:2) 
        public string protocolVersion = null; // protocol version 0.9.1/0.9.0/0.9.2
        public string deviceIdentifier = null; // Hashed device Unique ID
        public string gameUUID = null; // uuid using game server 
        public string reserved = null; // reserved 

        #endregion Properties

        #region Method

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveString(stream, gameClientVersion, "utf-8");
            Serializer.SaveString(stream, marketCode, "utf-8");
            Serializer.SaveString(stream, hspVersion, "utf-8");
            Serializer.SaveString(stream, networkingType, "utf-8");
            Serializer.SaveString(stream, deviceOS, "utf-8");
            Serializer.SaveString(stream, deviceModel, "utf-8");
            Serializer.SaveString(stream, telecom, "utf-8");
            Serializer.SaveString(stream, clientIP, "utf-8");
            Serializer.SaveString(stream, countryCode, "utf-8");
            // Written as an int between countryCode and protocolVersion; Load reads it back with
            // LoadInt at the same point.
            Serializer.SaveInt(stream, osNo);
            Serializer.SaveString(stream, protocolVersion, "utf-8");
            Serializer.SaveString(stream, deviceIdentifier, "utf-8");
            Serializer.SaveString(stream, gameUUID, "utf-8");
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A mismatched id throws XDRException, so misaligned input fails early rather than
                // producing garbled strings.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("PeldevioLoginReqBiData.Load() - Invalid message identifier");
                }
            }
            gameClientVersion = Serializer.LoadString(stream, "utf-8");
            marketCode = Serializer.LoadString(stream, "utf-8");
            hspVersion = Serializer.LoadString(stream, "utf-8");
            networkingType = Serializer.LoadString(stream, "utf-8");
            deviceOS = Serializer.LoadString(stream, "utf-8");
            deviceModel = Serializer.LoadString(stream, "utf-8");
            telecom = Serializer.LoadString(stream, "utf-8");
            clientIP = Serializer.LoadString(stream, "utf-8");
            countryCode = Serializer.LoadString(stream, "utf-8");
            // Must stay in step with Save: reading osNo at another position would decode string
            // bytes as an integer.
            osNo = Serializer.LoadInt(stream);
            protocolVersion = Serializer.LoadString(stream, "utf-8");
            deviceIdentifier = Serializer.LoadString(stream, "utf-8");
            gameUUID = Serializer.LoadString(stream, "utf-8");
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// Web PeldevioLoginReqOAuthData
    /// </summary>
    public sealed class PeldevioLoginReqOAuthData : IMessage
    {
        #region Properties

        /// <summary>
        /// There is no constructor here; the field initializer below gives the same top-level
        /// default as the other messages' constructors.
        /// </summary>
        public const int nMsgID = 102784586;
        /// <summary>
        /// False by default, so Save writes the id and Load expects it unless the flag is changed.
        /// </summary>
        private bool bSubMessageFlag = false;
        
        /// <summary>
        /// The layout starts with the integer version and ends with tokenExpireTime as a long
        /// before reserved; the eleven strings lie between.
        /// </summary>
        public int version = default(int); // Oauth Version 
        public string verifier = null; // Oauth verifier 
        public string consumerKey = null; // clientid 
        public string nonce = null; // One-time use value used for OAuth security 
        public string signatureMethod = null; // Message digest protocol 
        public string signature = null; // For OAuth Security - Message Digest Algorithm Marker 
        public string token = null; // oauth_token from idp 
        public string timestamp = null; // timestamp 
        public string tokenSecret = null; // idp secret for user 
        public string consumerKeySecret = null; // clientsecret 
        public string refreshToken = null; //  Refresh token 
        /// <summary>
        /// Numeric expiry value, serialized as a long; its unit isn't fixed by this class.
        /// </summary>
        public long tokenExpireTime = default(long); //  Token Expiration Time 
        public string reserved = null; // reserved 

        #endregion Properties

        #region Method

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            // Write order: version, ten strings, tokenExpireTime, reserved. Load mirrors it
            // exactly.
            Serializer.SaveInt(stream, version);
            Serializer.SaveString(stream, verifier, "utf-8");
            Serializer.SaveString(stream, consumerKey, "utf-8");
            Serializer.SaveString(stream, nonce, "utf-8");
            Serializer.SaveString(stream, signatureMethod, "utf-8");
            Serializer.SaveString(stream, signature, "utf-8");
            Serializer.SaveString(stream, token, "utf-8");
            Serializer.SaveString(stream, timestamp, "utf-8");
            Serializer.SaveString(stream, tokenSecret, "utf-8");
            Serializer.SaveString(stream, consumerKeySecret, "utf-8");
            Serializer.SaveString(stream, refreshToken, "utf-8");
            Serializer.SaveLong(stream, tokenExpireTime);
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A leading id other than nMsgID throws before any field is read.
                int messageId = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageId)
                {
                    throw new XDRException("PeldevioLoginReqOAuthData.Load() - Invalid message identifier");
                }
            }
            version = Serializer.LoadInt(stream);
            verifier = Serializer.LoadString(stream, "utf-8");
            consumerKey = Serializer.LoadString(stream, "utf-8");
            nonce = Serializer.LoadString(stream, "utf-8");
            signatureMethod = Serializer.LoadString(stream, "utf-8");
            signature = Serializer.LoadString(stream, "utf-8");
            token = Serializer.LoadString(stream, "utf-8");
            timestamp = Serializer.LoadString(stream, "utf-8");
            tokenSecret = Serializer.LoadString(stream, "utf-8");
            consumerKeySecret = Serializer.LoadString(stream, "utf-8");
            refreshToken = Serializer.LoadString(stream, "utf-8");
            // Read with LoadLong in the same slot Save used for SaveLong; the final reserved
            // string follows.
            tokenExpireTime = Serializer.LoadLong(stream);
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }

        #endregion Method
    }
}
