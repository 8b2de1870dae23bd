/*
 * Defines wire messages for setting a member's word and nickname, for guest and OAuth login, and
 * for logout, plus the nested data records those requests carry; each is a sealed IMessage that
 * writes itself to a BinaryWriter and reads itself back from a BinaryReader. Save first emits the
 * class's 32-bit message identifier unless the instance is flagged as a sub-message, then writes
 * every field through Serializer in a fixed order. Load reads the identifier, rejects a mismatch
 * with XDRException, and reads the fields back in that same order. Request classes lead with a
 * ReqHeader, and several embed other records from this file, which are written and read in place
 * through Serializer.SaveMessage and LoadMessage. The call sequences in Save and Load are the only
 * description of each layout, so the two must change together.
 */
using System.IO;
using System.Net;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
	#region Message Declarations
	/// <summary>
	/// Class	: ReqSetTodayWord
	/// Message	: ReqSetTodayWord
	/// ID		: 48290874
	/// LEN		: N/A
	/// </summary>
	public sealed class ReqSetTodayWord : IMessage
	{
		/// <summary>
		/// Written ahead of the body when this message stands alone, and compared against the first
		/// four bytes by Load; any peer decoding this message must use the same value.
		/// </summary>
		public const int nMsgID = 48290874;

		/// <summary>
		/// Created by the field initializer, so Save and Load always have an instance to work with;
		/// Load fills this existing object through LoadMessage rather than assigning a new one.
		/// </summary>
		public ReqHeader header = new ReqHeader();	// header
		/// <summary>
		/// Written and read as a 64-bit value through SaveLong and LoadLong, directly after the
		/// header.
		/// </summary>
		public long memberNo;
		public string todayWord;
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ReqSetTodayWord()
		{
			// A new instance counts as standalone, so Save writes and Load expects the identifier
			// until SetSubMessageFlag(true) is called.
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			// With the flag set nothing precedes the header, so the reader must have the flag set
			// as well, or it will take the header's first four bytes as an identifier and most
			// likely throw.
			if(false == this.bSubMessageFlag)
			{
				// HostToNetworkOrder reverses the bytes on a little-endian host and BinaryWriter
				// writes ints little-endian, so the most significant byte reaches the stream
				// first: 48290874 is 0x02E0DC3A and goes out as 02 E0 DC 3A.
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// This order is the wire layout: header, then memberNo, then todayWord; Load reads in
			// exactly this order, so any reorder, insertion or removal here must be mirrored
			// there.
			Serializer.SaveMessage(stream, header);
			Serializer.SaveLong(stream, memberNo);
			// The encoding name is passed per string and Load decodes with the same name; the two
			// must stay equal for text to survive a round trip.
			Serializer.SaveString(stream, todayWord, "utf-8");
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Reads four bytes and undoes the swap done in Save, so a value written by this
				// class on a host of the same byte order compares equal to nMsgID.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					// Throwing happens before any field is read, so the fields keep their previous
					// values while the stream has already advanced past the four identifier bytes.
					throw new XDRException("ReqSetTodayWord.Load() - Invalid message identifier");
				}
			}

			// The header is read first because Save wrote it first; every later read depends on
			// the header consuming exactly what its own Save produced.
			Serializer.LoadMessage(stream, header);
			memberNo = Serializer.LoadLong(stream);
			todayWord = Serializer.LoadString(stream, "utf-8");
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			// Only controls whether the identifier is written and checked; both sides must set it
			// the same way before calling Save or Load.
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ToastLoginAnsMemberData
	/// Message	: ToastLoginAnsMemberData
	/// ID		: 127277466
	/// LEN		: N/A
	/// </summary>
	public sealed class ToastLoginAnsMemberData : IMessage
	{
		/// <summary>
		/// Unlike the Req classes in this file, this record carries no ReqHeader, so its body
		/// starts directly with memberNo.
		/// </summary>
		public const int nMsgID = 127277466;

		/// <summary>
		/// Fields travel in declaration order: one long followed by nine strings.
		/// </summary>
		public long memberNo;
		public string birth;
		public string oAuthProvider;
		public string oAuthUserID;
		public string displayName;
		public string nickname;
		public string photoURL;
		public string thumbnailURL;
		public string idType;
		/// <summary>
		/// Written and read as the last string, so it keeps its slot in the layout whatever it
		/// holds.
		/// </summary>
		public string reserved;
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ToastLoginAnsMemberData()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// memberNo is the only field not sent through SaveString; Load repeats this sequence
			// one for one with the matching Load calls.
			Serializer.SaveLong(stream, memberNo);
			Serializer.SaveString(stream, birth, "utf-8");
			Serializer.SaveString(stream, oAuthProvider, "utf-8");
			Serializer.SaveString(stream, oAuthUserID, "utf-8");
			Serializer.SaveString(stream, displayName, "utf-8");
			Serializer.SaveString(stream, nickname, "utf-8");
			Serializer.SaveString(stream, photoURL, "utf-8");
			Serializer.SaveString(stream, thumbnailURL, "utf-8");
			Serializer.SaveString(stream, idType, "utf-8");
			Serializer.SaveString(stream, reserved, "utf-8");
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// A stream positioned on another message, or one written with the sub-message flag
				// set, fails here because its first four bytes are not this identifier.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ToastLoginAnsMemberData.Load() - Invalid message identifier");
				}
			}

			// Ten reads follow, matching the ten writes in Save in count and type; reading an int
			// where a long was written would misalign every later field.
			memberNo = Serializer.LoadLong(stream);
			birth = Serializer.LoadString(stream, "utf-8");
			oAuthProvider = Serializer.LoadString(stream, "utf-8");
			oAuthUserID = Serializer.LoadString(stream, "utf-8");
			displayName = Serializer.LoadString(stream, "utf-8");
			nickname = Serializer.LoadString(stream, "utf-8");
			photoURL = Serializer.LoadString(stream, "utf-8");
			thumbnailURL = Serializer.LoadString(stream, "utf-8");
			idType = Serializer.LoadString(stream, "utf-8");
			reserved = Serializer.LoadString(stream, "utf-8");
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ReqToastGuestLogin
	/// Message	: ReqToastGuestLogin
	/// ID		: 263180170
	/// LEN		: N/A
	/// </summary>
	public sealed class ReqToastGuestLogin : IMessage
	{
		/// <summary>
		/// Identifier checked by Load before the header; it differs from every other nMsgID in this
		/// file, so each class rejects the others' streams.
		/// </summary>
		public const int nMsgID = 263180170;

		public ReqHeader header = new ReqHeader();	// header
		public string serviceDomain;
		public string oAuthProvider;
		/// <summary>
		/// The only integer at top level, written with SaveInt between oAuthProvider and clientID.
		/// </summary>
		public int gameNo;
		public string clientID;
		public string clientUUID;
		public string token;
		public string endpoint;
		public string reserved;
		/// <summary>
		/// Embedded record created up front, so Save always has an instance to write and Load
		/// always has one to fill.
		/// </summary>
		public ToastLoginReqBiData biData = new ToastLoginReqBiData();
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ReqToastGuestLogin()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// The identifier is the only part of the output this class writes to the stream
				// directly; every field below goes through Serializer.
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			Serializer.SaveMessage(stream, header);
			Serializer.SaveString(stream, serviceDomain, "utf-8");
			Serializer.SaveString(stream, oAuthProvider, "utf-8");
			Serializer.SaveInt(stream, gameNo);
			Serializer.SaveString(stream, clientID, "utf-8");
			Serializer.SaveString(stream, clientUUID, "utf-8");
			Serializer.SaveString(stream, token, "utf-8");
			Serializer.SaveString(stream, endpoint, "utf-8");
			Serializer.SaveString(stream, reserved, "utf-8");
			// The nested record is written last, after reserved, so Load must read it last too.
			Serializer.SaveMessage(stream, biData);
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// The check runs before the header is touched, so a wrong identifier leaves header
				// and biData unchanged.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ReqToastGuestLogin.Load() - Invalid message identifier");
				}
			}

			// Mirrors Save call for call: header, six strings with gameNo as the third item after
			// the header, then biData.
			Serializer.LoadMessage(stream, header);
			serviceDomain = Serializer.LoadString(stream, "utf-8");
			oAuthProvider = Serializer.LoadString(stream, "utf-8");
			gameNo = Serializer.LoadInt(stream);
			clientID = Serializer.LoadString(stream, "utf-8");
			clientUUID = Serializer.LoadString(stream, "utf-8");
			token = Serializer.LoadString(stream, "utf-8");
			endpoint = Serializer.LoadString(stream, "utf-8");
			reserved = Serializer.LoadString(stream, "utf-8");
			// Loaded into the instance created by the field initializer, in the same position Save
			// wrote it.
			Serializer.LoadMessage(stream, biData);
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ReqToastLoginByOAuth
	/// Message	: ReqToastLoginByOAuth
	/// ID		: 34969978
	/// LEN		: N/A
	/// </summary>
	public sealed class ReqToastLoginByOAuth : IMessage
	{
		/// <summary>
		/// Identifier for the OAuth variant; a stream written by the guest login class fails this
		/// check instead of being misread.
		/// </summary>
		public const int nMsgID = 34969978;

		public ReqHeader header = new ReqHeader();	// header
		public string serviceDomain;
		public string oAuthProvider;
		public int gameNo;
		public string clientID;
		/// <summary>
		/// Unlike the guest login, there is no clientUUID or token between clientID and endpoint,
		/// so the two layouts differ and cannot be read with each other's class.
		/// </summary>
		public string endpoint;
		public string reserved;
		/// <summary>
		/// Three nested records follow the scalar fields on the wire in the order oAuthProfile,
		/// oAuthData, biData, which is also the order Load reads them.
		/// </summary>
		public ToastLoginReqOAuthProfile oAuthProfile = new ToastLoginReqOAuthProfile();
		public ToastLoginReqOAuthData oAuthData = new ToastLoginReqOAuthData();
		public ToastLoginReqBiData biData = new ToastLoginReqBiData();
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ReqToastLoginByOAuth()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Written only for a standalone message; the three nested records below are
				// handled by Serializer.SaveMessage, not by this branch.
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			Serializer.SaveMessage(stream, header);
			Serializer.SaveString(stream, serviceDomain, "utf-8");
			Serializer.SaveString(stream, oAuthProvider, "utf-8");
			Serializer.SaveInt(stream, gameNo);
			Serializer.SaveString(stream, clientID, "utf-8");
			Serializer.SaveString(stream, endpoint, "utf-8");
			Serializer.SaveString(stream, reserved, "utf-8");
			// The nested records follow reserved; swapping any two of these calls changes the
			// layout and must be matched in Load.
			Serializer.SaveMessage(stream, oAuthProfile);
			Serializer.SaveMessage(stream, oAuthData);
			Serializer.SaveMessage(stream, biData);
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Same check as the other classes, against this class's own identifier.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ReqToastLoginByOAuth.Load() - Invalid message identifier");
				}
			}

			Serializer.LoadMessage(stream, header);
			serviceDomain = Serializer.LoadString(stream, "utf-8");
			oAuthProvider = Serializer.LoadString(stream, "utf-8");
			gameNo = Serializer.LoadInt(stream);
			clientID = Serializer.LoadString(stream, "utf-8");
			endpoint = Serializer.LoadString(stream, "utf-8");
			reserved = Serializer.LoadString(stream, "utf-8");
			// Nested records are filled in place in the order Save wrote them; a failure inside
			// one leaves the records after it unread.
			Serializer.LoadMessage(stream, oAuthProfile);
			Serializer.LoadMessage(stream, oAuthData);
			Serializer.LoadMessage(stream, biData);
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ToastLoginReqBiData
	/// Message	: ToastLoginReqBiData
	/// ID		: 183804714
	/// LEN		: N/A
	/// </summary>
	public sealed class ToastLoginReqBiData : IMessage
	{
		/// <summary>
		/// Identifier of the record embedded by the login and logout requests in this file.
		/// </summary>
		public const int nMsgID = 183804714;

		public string gameClientVersion;
		public string marketCode;
		public string hspVersion;
		public string networkingType;
		public string deviceOS;
		public string deviceModel;
		public string telecom;
		public string clientIP;
		public string countryCode;
		/// <summary>
		/// The only integer in this record, tenth in the layout between countryCode and
		/// protocolVersion; every other field is a string.
		/// </summary>
		public int osNo;
		public string protocolVersion;
		public string deviceIdentifier;
		public string gameUUID;
		public string reserved;
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ToastLoginReqBiData()
		{
			// Starts as standalone, so it writes its own identifier until SetSubMessageFlag(true)
			// is called.
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Byte-swapped to network order as in the other classes before BinaryWriter writes
				// it.
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// Fourteen writes in declaration order; Load must read them in the same order and with
			// the same types.
			Serializer.SaveString(stream, gameClientVersion, "utf-8");
			Serializer.SaveString(stream, marketCode, "utf-8");
			Serializer.SaveString(stream, hspVersion, "utf-8");
			Serializer.SaveString(stream, networkingType, "utf-8");
			Serializer.SaveString(stream, deviceOS, "utf-8");
			Serializer.SaveString(stream, deviceModel, "utf-8");
			Serializer.SaveString(stream, telecom, "utf-8");
			Serializer.SaveString(stream, clientIP, "utf-8");
			Serializer.SaveString(stream, countryCode, "utf-8");
			// SaveInt here, not SaveString; Load uses LoadInt at the same position.
			Serializer.SaveInt(stream, osNo);
			Serializer.SaveString(stream, protocolVersion, "utf-8");
			Serializer.SaveString(stream, deviceIdentifier, "utf-8");
			Serializer.SaveString(stream, gameUUID, "utf-8");
			Serializer.SaveString(stream, reserved, "utf-8");
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// When this record is read on its own, a stream starting with another identifier
				// stops here.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ToastLoginReqBiData.Load() - Invalid message identifier");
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
			// The int read sits at the same position Save wrote it, keeping the following four
			// strings aligned.
			osNo = Serializer.LoadInt(stream);
			protocolVersion = Serializer.LoadString(stream, "utf-8");
			deviceIdentifier = Serializer.LoadString(stream, "utf-8");
			gameUUID = Serializer.LoadString(stream, "utf-8");
			reserved = Serializer.LoadString(stream, "utf-8");
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ToastLoginReqOAuthData
	/// Message	: ToastLoginReqOAuthData
	/// ID		: 85725946
	/// LEN		: N/A
	/// </summary>
	public sealed class ToastLoginReqOAuthData : IMessage
	{
		/// <summary>
		/// Identifier of the record carried as oAuthData by the OAuth login request.
		/// </summary>
		public const int nMsgID = 85725946;

		/// <summary>
		/// The layout mixes three kinds of values: an int first, then strings, a long near the end,
		/// and a final string.
		/// </summary>
		public int version;
		public string verifier;
		public string consumerKey;
		public string nonce;
		public string signatureMethod;
		public string signature;
		public string token;
		/// <summary>
		/// Carried as a string, unlike tokenExpireTime, so no numeric conversion happens on either
		/// side.
		/// </summary>
		public string timestamp;
		public string tokenSecret;
		public string consumerKeySecret;
		public string refreshToken;
		/// <summary>
		/// The only 64-bit value in this record, written with SaveLong between refreshToken and
		/// reserved.
		/// </summary>
		public long tokenExpireTime;
		public string reserved;
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ToastLoginReqOAuthData()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// version goes first as an int; Load reads it with LoadInt before any string.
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
			// A long write in the middle of the strings; the matching LoadLong in Load must stay
			// at the same position.
			Serializer.SaveLong(stream, tokenExpireTime);
			Serializer.SaveString(stream, reserved, "utf-8");
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Reads and checks the identifier only for a standalone record, as decided by the
				// flag.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ToastLoginReqOAuthData.Load() - Invalid message identifier");
				}
			}

			// Thirteen reads that mirror the thirteen writes in Save by position and type.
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
			// LoadLong matches SaveLong in Save; using LoadInt here would shift reserved by four
			// bytes.
			tokenExpireTime = Serializer.LoadLong(stream);
			reserved = Serializer.LoadString(stream, "utf-8");
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ToastLoginReqOAuthProfile
	/// Message	: ToastLoginReqOAuthProfile
	/// ID		: 89094714
	/// LEN		: N/A
	/// </summary>
	public sealed class ToastLoginReqOAuthProfile : IMessage
	{
		/// <summary>
		/// Identifier of the record carried as oAuthProfile by the OAuth login request.
		/// </summary>
		public const int nMsgID = 89094714;

		/// <summary>
		/// Five strings and nothing else: no header and no numeric fields.
		/// </summary>
		public string nickname;
		public string profileImageURL;
		public string userID;
		public string hashedTalkUserID;
		public string reserved;
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ToastLoginReqOAuthProfile()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Written ahead of the five strings only when the record is standalone.
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// Declaration order is the wire order, and Load repeats it.
			Serializer.SaveString(stream, nickname, "utf-8");
			Serializer.SaveString(stream, profileImageURL, "utf-8");
			Serializer.SaveString(stream, userID, "utf-8");
			Serializer.SaveString(stream, hashedTalkUserID, "utf-8");
			Serializer.SaveString(stream, reserved, "utf-8");
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Same identifier check as the other records in this file.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ToastLoginReqOAuthProfile.Load() - Invalid message identifier");
				}
			}

			// Five string reads matching the five writes in Save.
			nickname = Serializer.LoadString(stream, "utf-8");
			profileImageURL = Serializer.LoadString(stream, "utf-8");
			userID = Serializer.LoadString(stream, "utf-8");
			hashedTalkUserID = Serializer.LoadString(stream, "utf-8");
			reserved = Serializer.LoadString(stream, "utf-8");
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ReqToastLogout
	/// Message	: ReqToastLogout
	/// ID		: 146154330
	/// LEN		: N/A
	/// </summary>
	public sealed class ReqToastLogout : IMessage
	{
		/// <summary>
		/// Identifier checked by Load; the logout body starts like the guest login but ends
		/// earlier.
		/// </summary>
		public const int nMsgID = 146154330;

		public ReqHeader header = new ReqHeader();	// header
		public string serviceDomain;
		public string oAuthProvider;
		public int gameNo;
		public string clientID;
		public string token;
		/// <summary>
		/// Embedded record created by the initializer and written after token.
		/// </summary>
		public ToastLoginReqBiData biData = new ToastLoginReqBiData();
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ReqToastLogout()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// Order: header, serviceDomain, oAuthProvider, gameNo, clientID, token, biData; there
			// is no endpoint or reserved string here, unlike the login requests.
			Serializer.SaveMessage(stream, header);
			Serializer.SaveString(stream, serviceDomain, "utf-8");
			Serializer.SaveString(stream, oAuthProvider, "utf-8");
			Serializer.SaveInt(stream, gameNo);
			Serializer.SaveString(stream, clientID, "utf-8");
			Serializer.SaveString(stream, token, "utf-8");
			// The nested record ends the body, so Load reads it last.
			Serializer.SaveMessage(stream, biData);
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// Rejects the stream before the header is read if the identifier differs.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ReqToastLogout.Load() - Invalid message identifier");
				}
			}

			Serializer.LoadMessage(stream, header);
			serviceDomain = Serializer.LoadString(stream, "utf-8");
			oAuthProvider = Serializer.LoadString(stream, "utf-8");
			gameNo = Serializer.LoadInt(stream);
			clientID = Serializer.LoadString(stream, "utf-8");
			token = Serializer.LoadString(stream, "utf-8");
			// Filled in place after token, mirroring Save.
			Serializer.LoadMessage(stream, biData);
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}


	/// <summary>
	/// Class	: ReqSetNickname
	/// Message	: ReqSetNickname
	/// ID		: 27595642
	/// LEN		: N/A
	/// </summary>
	public sealed class ReqSetNickname : IMessage
	{
		/// <summary>
		/// Identifier checked by Load; the body has the same shape as ReqSetTodayWord, so only this
		/// value tells the two apart on the wire.
		/// </summary>
		public const int nMsgID = 27595642;

		public ReqHeader header = new ReqHeader();	// header
		/// <summary>
		/// 64-bit member number placed between the header and nickname.
		/// </summary>
		public long memberNo;
		public string nickname;
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		private bool bSubMessageFlag;

		/// <summary>
		/// Constructor
		/// </summary>
		public ReqSetNickname()
		{
			this.bSubMessageFlag = false;
		}

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(BinaryWriter stream)
		{
			if(false == this.bSubMessageFlag)
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}

			// Header, then memberNo, then nickname; Load reads in the same order.
			Serializer.SaveMessage(stream, header);
			Serializer.SaveLong(stream, memberNo);
			Serializer.SaveString(stream, nickname, "utf-8");
		}

		/// <summary>
		/// Load
		/// </summary>
		/// <param name="stream"></param>
		public override void Load(BinaryReader stream)
		{
			if(false == this.bSubMessageFlag)
			{
				// The identifier is the only thing that keeps a ReqSetTodayWord stream from being
				// read as this message, since both bodies have the same layout.
				int nAssertMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if(nMsgID != nAssertMsgID)
				{
					throw new XDRException("ReqSetNickname.Load() - Invalid message identifier");
				}
			}

			Serializer.LoadMessage(stream, header);
			memberNo = Serializer.LoadLong(stream);
			// Last read, mirroring the last write in Save.
			nickname = Serializer.LoadString(stream, "utf-8");
		}

		/// <summary>
		/// SetSubMessageFlag
		/// </summary>
		/// <param name="bSubMessageFlag"></param>
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			// Must be set the same way on the writing and reading side.
			this.bSubMessageFlag = bSubMessageFlag;
		}

		/// <summary>
		/// GetSubMessageFlag
		/// </summary>
		public override bool GetSubMessageFlag()
		{
			// Reports the flag as last set; false unless SetSubMessageFlag changed it.
			return this.bSubMessageFlag;
		}
	}
	#endregion // Message Declarations
}
