/*
 * Part of the stand-in for the platform's servers (see Program.cs): the game server. It takes the
 * SDK's raw HTTP/1.1 POSTs of XDR messages on TLS keep-alive connections, loads each request with
 * the SDK's own message class and answers with the matching Ans* message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;
using CaldaNix.Internal.Protocol;
using CaldaNix.Internal.XDR;

namespace OrangeServer
{
    public class GameServer
    {
        /// <summary>
        /// The status of a login refused because the member is punished.
        /// </summary>
        public const int STATUS_PUNISHED = 1310831;
        public const int STATUS_REFUSED = 1;

        private Data data;
        private X509Certificate2 certificate;

        public GameServer(Data data, X509Certificate2 certificate)
        {
            this.data = data;
            this.certificate = certificate;
        }

        public void Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (SslStream stream = new SslStream(client.GetStream()))
                {
                    stream.AuthenticateAsServer(certificate);
                    byte[] body;
                    while ((body = ReadRequest(stream)) != null)
                    {
                        byte[] answer;
                        lock (data)
                            answer = Answer(body);
                        // A heartbeat is a push: the SDK reads no reply to it.
                        if (answer == null)
                            continue;
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " + answer.Length + "\r\n\r\n");
                        stream.Write(head.Concat(answer).ToArray());
                        stream.Flush();
                    }
                }
            }
            catch (Exception e)
            {
                // A broken request ends its connection only.
                Console.WriteLine("Game server connection ended: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the request line and the header lines, then Content-Length bytes of body. Null
        /// when the client has closed the connection.
        /// </summary>
        private static byte[] ReadRequest(Stream stream)
        {
            string line = ReadLine(stream);
            if (line == null)
                return null;
            int length = 0;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(colon + 1).Trim());
            }
            byte[] body = new byte[length];
            stream.ReadExactly(body);
            return body;
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                    return null;
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        private static T Load<T>(byte[] body) where T : IMessage, new()
        {
            T message = new T();
            message.Load(new BinaryReader(new MemoryStream(body)));
            return message;
        }

        private static byte[] Save(IMessage message)
        {
            MemoryStream stream = new MemoryStream();
            message.Save(new BinaryWriter(stream));
            return stream.ToArray();
        }

        private static AnsHeader Header(ReqHeader request, int status)
        {
            return new AnsHeader { transactionId = request.transactionId, status = status };
        }

        private byte[] Answer(byte[] body)
        {
            int messageId = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(body, 0));
            switch (messageId)
            {
                case ReqGetLaunchingInfo.nMsgID:
                {
                    ReqGetLaunchingInfo req = Load<ReqGetLaunchingInfo>(body);
                    return Save(new AnsGetLaunchingInfo { transactionId = req.transactionId, ansInfo = LaunchingInfo(req.reqInfo) });
                }
                case ReqToastGuestLogin.nMsgID:
                {
                    ReqToastGuestLogin req = Load<ReqToastGuestLogin>(body);
                    AnsToastGuestLogin ans = new AnsToastGuestLogin();
                    Game game = data.FindGame(req.gameNo);
                    if (game == null || game.ToastClientId != req.clientID)
                    {
                        ans.header = Header(req.header, STATUS_REFUSED);
                        return Save(ans);
                    }
                    Member member = GuestMember(req.gameNo, req.clientUUID);
                    ans.header = Header(req.header, 0);
                    ans.token = data.StartSession(member);
                    ans.memberData = ToastMemberData(member, req.oAuthProvider);
                    return Save(ans);
                }
                case ReqPeldevioGuestLogin.nMsgID:
                {
                    ReqPeldevioGuestLogin req = Load<ReqPeldevioGuestLogin>(body);
                    Member member = GuestMember(req.gameNo, req.clientUUID);
                    AnsPeldevioGuestLogin ans = new AnsPeldevioGuestLogin();
                    ans.header = Header(req.header, 0);
                    ans.token = data.StartSession(member);
                    ans.memberData.memberNo = member.MemberNo;
                    ans.memberData.birth = member.BirthDate;
                    ans.memberData.nickname = member.Nickname;
                    ans.memberData.photoURL = PhotoUrl(member, false);
                    ans.memberData.thumbnailURL = PhotoUrl(member, true);
                    return Save(ans);
                }
                case ReqToastLoginByOAuth.nMsgID:
                {
                    ReqToastLoginByOAuth req = Load<ReqToastLoginByOAuth>(body);
                    string token = req.oAuthData.token;
                    string account;
                    Member member;
                    // A token of the login gateway stands for a social account; any other must be
                    // the web launcher's or the ticket renewal server's access token of a member
                    // of the game, else the login is refused.
                    if (data.SocialTokens.TryGetValue(token, out account))
                        member = data.FindOrAddMember(req.gameNo, m => m.GameNo == req.gameNo && m.SocialAccount == account, m => m.SocialAccount = account);
                    else
                        member = data.Members.FirstOrDefault(m => m.GameNo == req.gameNo && (m.LauncherToken == token || m.RenewedTokens.Contains(token)));

                    AnsToastLoginByOAuth ans = new AnsToastLoginByOAuth();
                    int status = member == null ? STATUS_REFUSED : member.Punished ? STATUS_PUNISHED : 0;
                    ans.header = Header(req.header, status);
                    if (status == 0)
                    {
                        ans.token = data.StartSession(member);
                        ans.oAuthAccessToken = token;
                        ans.memberData = ToastMemberData(member, req.oAuthProvider);
                    }
                    return Save(ans);
                }
                case ReqToastLogout.nMsgID:
                {
                    ReqToastLogout req = Load<ReqToastLogout>(body);
                    bool known = req.token != null && data.Sessions.Remove(req.token);
                    return Save(new AnsToastLogout { header = Header(req.header, known ? 0 : STATUS_REFUSED) });
                }
                case ReqSetNickname.nMsgID:
                {
                    ReqSetNickname req = Load<ReqSetNickname>(body);
                    Member member = data.FindMember(req.memberNo);
                    if (member != null)
                        member.Nickname = req.nickname;
                    return Save(new AnsSetNickname { header = Header(req.header, member != null ? 0 : STATUS_REFUSED) });
                }
                case ReqSetBirthDate.nMsgID:
                {
                    ReqSetBirthDate req = Load<ReqSetBirthDate>(body);
                    Member member = data.FindMember(req.memberNo);
                    if (member != null)
                        member.BirthDate = req.birthDate;
                    AnsSetBirthDate ans = new AnsSetBirthDate { header = Header(req.header, member != null ? 0 : STATUS_REFUSED) };
                    if (member != null)
                        ans.age = member.Age;
                    return Save(ans);
                }
                case ReqSetGender.nMsgID:
                {
                    ReqSetGender req = Load<ReqSetGender>(body);
                    Member member = data.FindMember(req.memberNo);
                    if (member != null)
                        member.Gender = req.gender ?? "";
                    return Save(new AnsSetGender { header = Header(req.header, member != null ? 0 : STATUS_REFUSED) });
                }
                case ReqSetTodayWord.nMsgID:
                {
                    ReqSetTodayWord req = Load<ReqSetTodayWord>(body);
                    Member member = data.FindMember(req.memberNo);
                    if (member != null)
                        member.TodayWord = req.todayWord;
                    return Save(new AnsSetTodayWord { header = Header(req.header, member != null ? 0 : STATUS_REFUSED) });
                }
                case ReqGetProfileOnlineList.nMsgID:
                {
                    ReqGetProfileOnlineList req = Load<ReqGetProfileOnlineList>(body);
                    AnsGetProfileOnlineList ans = new AnsGetProfileOnlineList { header = Header(req.header, 0) };
                    foreach (long memberNo in req.memberNoList)
                    {
                        Member member = data.FindMember(memberNo);
                        if (member == null || ans.profileMap.ContainsKey(memberNo))
                            continue;
                        ans.memberNoList.Add(memberNo);
                        ans.profileMap.Add(memberNo, new ProfileOnline
                        {
                            memberNo = memberNo,
                            nickname = member.Nickname,
                            lastLoginTime = member.LastLoginTime,
                            online = data.IsOnline(member),
                            reserved = Reserved(member)
                        });
                    }
                    return Save(ans);
                }
                case ReqGetProfileDetail.nMsgID:
                {
                    ReqGetProfileDetail req = Load<ReqGetProfileDetail>(body);
                    Member member = data.FindMember(req.memberNo);
                    AnsGetProfileDetail ans = new AnsGetProfileDetail { header = Header(req.header, member != null ? 0 : STATUS_REFUSED) };
                    if (member != null)
                    {
                        ans.profile = new Profile { memberNo = member.MemberNo, nickname = member.Nickname, lastLoginTime = member.LastLoginTime, reserved = Reserved(member) };
                        ans.todayWord = member.TodayWord;
                        ans.gender = member.Gender;
                        ans.age = (sbyte)member.Age;
                        foreach (Punishment punishment in member.Punishments)
                            ans.punishInfoList.Add(new PunishInfo { punishCode = punishment.Code, punishCount = punishment.Count, punishValidDate = punishment.ValidDate });
                    }
                    return Save(ans);
                }
                case ReqHeartBeat2.nMsgID:
                {
                    ReqHeartBeat2 req = Load<ReqHeartBeat2>(body);
                    Member member = data.FindMember(req.header.memberNo);
                    if (member != null)
                        member.Heartbeats++;
                    Console.WriteLine("Heartbeat of member " + req.header.memberNo);
                    return null;
                }
                default:
                    throw new XDRException("Unknown message identifier " + messageId);
            }
        }

        private Member GuestMember(int gameNo, string clientUuid)
        {
            return data.FindOrAddMember(gameNo, m => m.GameNo == gameNo && m.ClientUuid == clientUuid, m => m.ClientUuid = clientUuid);
        }

        private ToastLoginAnsMemberData ToastMemberData(Member member, string oAuthProvider)
        {
            return new ToastLoginAnsMemberData
            {
                memberNo = member.MemberNo,
                birth = member.BirthDate,
                oAuthProvider = oAuthProvider,
                nickname = member.Nickname,
                photoURL = PhotoUrl(member, false),
                thumbnailURL = PhotoUrl(member, true)
            };
        }

        /// <summary>
        /// The address of the member's photo on the photo server, null without one.
        /// </summary>
        private static string PhotoUrl(Member member, bool thumbnail)
        {
            if (member.Photo == null)
                return null;
            return Program.WEB_ADDRESS + "hsp1_1/profiles/" + member.MemberNo + "/slots/1/photo" + (thumbnail ? "?thumbnail=true" : "");
        }

        private static string Reserved(Member member)
        {
            if (member.Photo == null)
                return null;
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "pho", PhotoUrl(member, false) }, { "thm", PhotoUrl(member, true) } });
        }

        /// <summary>
        /// The launching reply for the game that the query names, every value a JSON string. An
        /// unregistered game gets state "1".
        /// </summary>
        private string LaunchingInfo(string reqInfo)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(reqInfo.Substring(reqInfo.IndexOf('?') + 1));
            int gameNo;
            Game game = int.TryParse(query["gameNo"], out gameNo) ? data.FindGame(gameNo) : null;
            Dictionary<string, object> info = new Dictionary<string, object>();
            if (game == null)
            {
                info["state"] = "1";
                return JsonSerializer.Serialize(info);
            }

            info["state"] = game.State;
            info["serviceDomain"] = game.ServiceDomain;
            if (game.StateMessage != null)
                info["stateMessage"] = game.StateMessage;
            if (game.ErrorCode != null)
            {
                info["errorCode"] = game.ErrorCode;
                info["errorMessage"] = game.ErrorMessage;
            }
            info["serverInfos"] = new Dictionary<string, string> { { "PHOTO", Program.WEB_ADDRESS } };
            info["loginUrl"] = new Dictionary<string, string> { { "toastLoginUrl", Program.WEB_ADDRESS } };
            Dictionary<string, object> idpInfo = new Dictionary<string, object>();
            if (game.ToastClientId != null)
                idpInfo["toast"] = new Dictionary<string, string> { { "clientId", game.ToastClientId } };
            if (game.Facebook != null)
                idpInfo["facebook"] = ChannelInfo(game.Facebook);
            if (game.Hangame != null)
                idpInfo["hangame"] = ChannelInfo(game.Hangame);
            info["idpInfo"] = idpInfo;
            return JsonSerializer.Serialize(info);
        }

        private static Dictionary<string, string> ChannelInfo(Channel channel)
        {
            return new Dictionary<string, string> { { "channelId", channel.ChannelId }, { "channelSecret", channel.ChannelSecret } };
        }
    }
}
