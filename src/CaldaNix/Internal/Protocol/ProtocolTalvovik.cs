/*
 * Message classes for a binary answer protocol. Each class writes its fields to a BinaryWriter in
 * a fixed order in Save and reads them back in exactly that order in Load, so the two methods must
 * change together. Unless the sub-message flag is set, a message starts with its 32-bit nMsgID in
 * network byte order, and Load throws XDRException when that id doesn't match. Scalars, UTF-8
 * strings and nested messages go through Serializer. Lists and maps are written as a network-order
 * Int32 count followed by their elements.
 */
using System.IO;
using System.Net;
using System.Collections.Generic;

using CaldaNix.Internal.Network;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
    /// <summary>
    /// The launching-info answer carries a transaction id and two UTF-8 strings directly, with no
    /// embedded AnsHeader, unlike the other answers here.
    /// </summary>
    public sealed class AnsGetLaunchingInfo : IMessage
    {
        /// <summary>
        /// Written as the first Int32 of a top-level message and compared against on Load. Both
        /// sides must use the same value.
        /// </summary>
        public const int nMsgID = 38484538;
        /// <summary>
        /// Set through SetSubMessageFlag. The constructor leaves it false, so by default the id is
        /// written and checked.
        /// </summary>
        private bool bSubMessageFlag;
        public long transactionId;
        public string ansInfo;
        public string reserved;

        public AnsGetLaunchingInfo()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                // BinaryWriter.Write(int) emits little-endian bytes. Swapping first with
                // HostToNetworkOrder on a little-endian host puts the id on the wire big-endian.
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveLong(stream, transactionId);
            Serializer.SaveString(stream, ansInfo, "utf-8");
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                // A mismatch throws before any field is read, after the 4 id bytes have already
                // been consumed from the stream.
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsGetLaunchingInfo.Load() - Invalid message identifier");
                }
            }
            transactionId = Serializer.LoadLong(stream);
            ansInfo = Serializer.LoadString(stream, "utf-8");
            reserved = Serializer.LoadString(stream, "utf-8");
        }

        /// <summary>
        /// Writer and reader must agree on this flag. A reader expecting the id would take the
        /// first field's bytes as the identifier.
        /// </summary>
        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }

    /// <summary>
    /// Detail-profile answer. The layout is header, profile, then flags, strings and numbers, then
    /// three counted lists, and finally gameUserData. The declaration order of Save's calls is the
    /// wire layout.
    /// </summary>
    public sealed class AnsGetProfileDetail : IMessage
    {
        public const int nMsgID = 140591610;
        private bool bSubMessageFlag;
        /// <summary>
        /// Nested messages are created up front so Load can fill existing instances through
        /// Serializer.LoadMessage.
        /// </summary>
        public AnsHeader header = new AnsHeader();
        public Profile profile = new Profile();
        public bool nicknameChanged;
        public string todayWord;
        public bool exposeGender;
        public string gender;
        public bool exposeAge;
        /// <summary>
        /// The age is a signed byte here, while AnsSetBirthDate carries age as a 32-bit int.
        /// </summary>
        public sbyte age;
        public int adminGameNo;
        public string phoneNo;
        public List<IdpInfo> idpInfoList = new List<IdpInfo>();
        public List<PunishInfo> punishInfoList = new List<PunishInfo>();
        public List<int> playedGameNoList = new List<int>();
        public string gameUserData;

        public AnsGetProfileDetail()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
            Serializer.SaveMessage(stream, profile);
            Serializer.SaveBoolean(stream, nicknameChanged);
            Serializer.SaveString(stream, todayWord, "utf-8");
            Serializer.SaveBoolean(stream, exposeGender);
            Serializer.SaveString(stream, gender, "utf-8");
            Serializer.SaveBoolean(stream, exposeAge);
            Serializer.SaveSByte(stream, age);
            Serializer.SaveInt(stream, adminGameNo);
            Serializer.SaveString(stream, phoneNo, "utf-8");

            // The count is written raw in network order rather than through Serializer. For two
            // IdpInfo entries, a 4-byte count of 2 is followed by two nested messages.
            stream.Write(IPAddress.HostToNetworkOrder(idpInfoList.Count));
            foreach (IdpInfo iMsg in idpInfoList)
            {
                // Upcast so the entry can be passed to Serializer.SaveMessage as an IMessage.
                IMessage msg = iMsg;
                Serializer.SaveMessage(stream, msg);
            }

            stream.Write(IPAddress.HostToNetworkOrder(punishInfoList.Count));
            foreach (PunishInfo iMsg in punishInfoList)
            {
                IMessage msg = iMsg;
                Serializer.SaveMessage(stream, msg);
            }

            stream.Write(IPAddress.HostToNetworkOrder(playedGameNoList.Count));
            foreach (int v in playedGameNoList)
            {
                Serializer.SaveInt(stream, v);
            }
            
            Serializer.SaveString(stream, gameUserData, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsGetProfileDetail.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            Serializer.LoadMessage(stream, profile);
            nicknameChanged = Serializer.LoadBoolean(stream);
            todayWord = Serializer.LoadString(stream, "utf-8");
            exposeGender = Serializer.LoadBoolean(stream);
            gender = Serializer.LoadString(stream, "utf-8");
            exposeAge = Serializer.LoadBoolean(stream);
            age = Serializer.LoadSByte(stream);
            adminGameNo = Serializer.LoadInt(stream);
            phoneNo = Serializer.LoadString(stream, "utf-8");

            // Cleared first so that loading into a reused instance replaces the old entries
            // instead of appending to them.
            idpInfoList.Clear();
            // The count is read as a signed Int32. A negative value makes the loop run zero times.
            int count = IPAddress.NetworkToHostOrder(stream.ReadInt32());
            for (int i = 0; i < count; ++i)
            {
                IdpInfo iMessage = new IdpInfo();
                Serializer.LoadMessage(stream, iMessage);
                idpInfoList.Add(iMessage);
            }

            punishInfoList.Clear();
            int count2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
            for (int i = 0; i < count2; ++i)
            {
                PunishInfo iMessage = new PunishInfo();
                Serializer.LoadMessage(stream, iMessage);
                punishInfoList.Add(iMessage);
            }

            playedGameNoList.Clear();
            int count3 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
            for (int i = 0; i < count3; ++i)
            {
                // Each played game number is an individual Serializer int with no nested message
                // wrapper.
                int playedGameNo = Serializer.LoadInt(stream);
                playedGameNoList.Add(playedGameNo);
            }
            
            // The last field. Save writes it last as well, and anything after it in the stream
            // belongs to the next message.
            gameUserData = Serializer.LoadString(stream, "utf-8");
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }

    /// <summary>
    /// Online-list answer holding a header, a counted list of member numbers and a counted map from
    /// member number to ProfileOnline.
    /// </summary>
    public sealed class AnsGetProfileOnlineList : IMessage
    {
        public const int nMsgID = 154638890;
        private bool bSubMessageFlag;
        public AnsHeader header = new AnsHeader();
        public List<long> memberNoList = new List<long>();
        public Dictionary<long, ProfileOnline> profileMap = new Dictionary<long, ProfileOnline>();

        public AnsGetProfileOnlineList()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);

            stream.Write(IPAddress.HostToNetworkOrder(memberNoList.Count));
            foreach (long v in memberNoList)
            {
                Serializer.SaveLong(stream, v);
            }

            stream.Write(IPAddress.HostToNetworkOrder(profileMap.Count));
            // The map is written as key then value for each entry, in Dictionary enumeration
            // order. The reader rebuilds a dictionary, so that order carries no meaning.
            foreach (KeyValuePair<long, ProfileOnline> iMsg in profileMap)
            {
                long k = iMsg.Key;
                IMessage msg = iMsg.Value;
                Serializer.SaveLong(stream, k);
                Serializer.SaveMessage(stream, msg);
            }
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsGetProfileOnlineList.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            
            // Cleared before reading so a reused instance holds only this stream's member numbers.
            memberNoList.Clear();
            int count = IPAddress.NetworkToHostOrder(stream.ReadInt32());
            for (int i = 0; i < count; ++i)
            {
                long memberNo = Serializer.LoadLong(stream);
                memberNoList.Add(memberNo);
            }
            
            // Cleared for the same reason as the member list, so leftover keys can't collide with
            // the incoming ones.
            profileMap.Clear();
            int count2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
            for (int i = 0; i < count2; ++i)
            {
                long k = Serializer.LoadLong(stream);
                ProfileOnline iMessage = new ProfileOnline();
                Serializer.LoadMessage(stream, iMessage);
                // Dictionary.Add throws ArgumentException on a repeated key, so a stream that
                // lists a member number twice fails Load part way through.
                profileMap.Add(k, iMessage);
            }
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }

    /// <summary>
    /// Common answer header of transaction id, int status and reserved string. Every answer here
    /// except AnsGetLaunchingInfo embeds it as its first nested message.
    /// </summary>
    public sealed class AnsHeader : IMessage
    {
        public const int nMsgID = 238343722;
        private bool bSubMessageFlag;
        public long transactionId;
        /// <summary>
        /// Carried as a plain 32-bit int and read back without checks. Its values are interpreted
        /// elsewhere.
        /// </summary>
        public int status;
        public string reserved;

        public AnsHeader()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveLong(stream, transactionId);
            Serializer.SaveInt(stream, status);
            Serializer.SaveString(stream, reserved, "utf-8");
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsHeader.Load() - Invalid message identifier");
                }
            }
            transactionId = Serializer.LoadLong(stream);
            status = Serializer.LoadInt(stream);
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
    }

    /// <summary>
    /// Guest-login answer holding the header, a nested member-data message, then token,
    /// returnMessage and reserved strings in that order.
    /// </summary>
    public sealed class AnsPeldevioGuestLogin : IMessage
    {
        public const int nMsgID = 48000970;
        private bool bSubMessageFlag;
        public AnsHeader header = new AnsHeader();
        /// <summary>
        /// Created up front like the header, so Load fills this instance in place.
        /// </summary>
        public PeldevioLoginAnsMemberData memberData = new PeldevioLoginAnsMemberData();
        public string token;
        public string returnMessage;
        public string reserved;

        public AnsPeldevioGuestLogin()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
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
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsPeldevioGuestLogin.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            Serializer.LoadMessage(stream, memberData);
            token = Serializer.LoadString(stream, "utf-8");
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
    }

    /// <summary>
    /// Birth-date answer holding a header followed by an age as a 32-bit int.
    /// </summary>
    public sealed class AnsSetBirthDate : IMessage
    {
        public const int nMsgID = 4866938;
        private bool bSubMessageFlag;
        public AnsHeader header = new AnsHeader();
        public int age;

        public AnsSetBirthDate()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
            Serializer.SaveInt(stream, age);
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsSetBirthDate.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
            age = Serializer.LoadInt(stream);
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }

    /// <summary>
    /// The gender answer has no body beyond the header, so its payload is the id (unless it is a
    /// sub-message) plus the header.
    /// </summary>
    public sealed class AnsSetGender : IMessage
    {
        public const int nMsgID = 124621098;
        private bool bSubMessageFlag;
        public AnsHeader header = new AnsHeader();

        public AnsSetGender()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsSetGender.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }

    /// <summary>
    /// Header-only answer with the same layout as AnsSetGender and a different identifier.
    /// </summary>
    public sealed class AnsSetNickname : IMessage
    {
        public const int nMsgID = 221192234;
        private bool bSubMessageFlag;
        public AnsHeader header = new AnsHeader();

        public AnsSetNickname()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsSetNickname.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }

    /// <summary>
    /// Header-only answer. Only the identifier tells it apart from the other header-only answers,
    /// so ids must stay distinct.
    /// </summary>
    public sealed class AnsSetTodayWord : IMessage
    {
        public const int nMsgID = 169898;
        private bool bSubMessageFlag;
        public AnsHeader header = new AnsHeader();

        public AnsSetTodayWord()
        {
            bSubMessageFlag = false;
        }

        public override void Save(BinaryWriter stream)
        {
            if (!bSubMessageFlag)
            {
                stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
            }
            Serializer.SaveMessage(stream, header);
        }

        public override void Load(BinaryReader stream)
        {
            if (!bSubMessageFlag)
            {
                int messageID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
                if (nMsgID != messageID)
                {
                    throw new XDRException("AnsSetTodayWord.Load() - Invalid message identifier");
                }
            }
            Serializer.LoadMessage(stream, header);
        }

        public override void SetSubMessageFlag(bool bSubMessageFlag)
        {
            this.bSubMessageFlag = bSubMessageFlag;
        }

        public override bool GetSubMessageFlag()
        {
            return bSubMessageFlag;
        }
    }
}
