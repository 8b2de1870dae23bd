/*
 * Part of the stand-in for the platform's servers (see Program.cs): the registered games and
 * members from data.json, and all other state, such as sessions and issued tokens, in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace OrangeServer
{
    public class Channel
    {
        public string ChannelId;
        public string ChannelSecret;
    }

    public class Game
    {
        public int GameNo;
        public string ServiceDomain;
        public string State = "0";
        public string StateMessage;
        public string ErrorCode;
        public string ErrorMessage;
        public string ToastClientId;
        public Channel Facebook;
        public Channel Hangame;

        public bool IsToastGame
        {
            get { return ServiceDomain == "TOASTGAME" || ServiceDomain == "GLOBALGAME_ROYAL"; }
        }
    }

    public class Punishment
    {
        public string Code;
        public int Count;
        public string ValidDate;
    }

    public class Member
    {
        public long MemberNo;
        public int GameNo;
        public string Nickname;
        public string BirthDate;
        public string Gender = "";
        public string TodayWord;
        public string ClientUuid;
        public string SocialAccount;
        public string LauncherToken;
        /// <summary>
        /// The access tokens that the ticket renewal server handed out for the member.
        /// </summary>
        public List<string> RenewedTokens = new List<string>();
        public bool Punished;
        public List<Punishment> Punishments = new List<Punishment>();
        public byte[] Photo;
        public string PhotoType;
        public string LastLoginTime;
        public int Heartbeats;

        /// <summary>
        /// Whole years from the yyyyMMdd birth date to today, 0 without one.
        /// </summary>
        public int Age
        {
            get
            {
                if (string.IsNullOrEmpty(BirthDate))
                    return 0;
                int year = int.Parse(BirthDate.Substring(0, 4));
                int monthDay = int.Parse(BirthDate.Substring(4, 4));
                DateTime today = DateTime.Today;
                return today.Year - year - (today.Month * 100 + today.Day < monthDay ? 1 : 0);
            }
        }
    }

    /// <summary>
    /// One lock guards it all: the game server's connections, the web server and the tests read
    /// and write it from their own threads.
    /// </summary>
    public class Data
    {
        public List<Game> Games;
        public List<Member> Members;
        /// <summary>
        /// Session token to member.
        /// </summary>
        public Dictionary<string, Member> Sessions = new Dictionary<string, Member>();
        /// <summary>
        /// Access token that the login gateway issued, to the social account it stands for.
        /// </summary>
        public Dictionary<string, string> SocialTokens = new Dictionary<string, string>();

        public static Data Load(string path)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
            return JsonSerializer.Deserialize<Data>(File.ReadAllText(path), options);
        }

        public Game FindGame(int gameNo)
        {
            return Games.FirstOrDefault(g => g.GameNo == gameNo);
        }

        public Game FindToastGame(string toastClientId)
        {
            return Games.FirstOrDefault(g => g.ToastClientId != null && g.ToastClientId == toastClientId);
        }

        public Member FindMember(long memberNo)
        {
            return Members.FirstOrDefault(m => m.MemberNo == memberNo);
        }

        /// <summary>
        /// The member that matches, else a new one with the next member number and a nickname.
        /// </summary>
        public Member FindOrAddMember(int gameNo, Func<Member, bool> match, Action<Member> fill)
        {
            Member member = Members.FirstOrDefault(match);
            if (member == null)
            {
                member = new Member { MemberNo = Members.Max(m => m.MemberNo) + 1, GameNo = gameNo };
                member.Nickname = "Player" + member.MemberNo;
                fill(member);
                Members.Add(member);
            }
            return member;
        }

        public string StartSession(Member member)
        {
            string token = NewToken();
            Sessions[token] = member;
            member.LastLoginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return token;
        }

        public bool IsOnline(Member member)
        {
            return Sessions.ContainsValue(member);
        }

        public static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
