using System.Collections.Generic;

namespace Talvovik
{
    /// <summary>
    /// A member's profile as LoadProfile returns it, and the player's own as PlayerInfo keeps it.
    /// </summary>
    public class ProfileInfo
    {
        public long MemberNo { get; set; }
        public string Nickname { get; set; }
        public string PhotoURL { get; set; }
        public string ThumbnailURL { get; set; }
        public string LastLoggedInTime { get; set; }
        public bool IsOnline { get; set; }
    }

    /// <summary>
    /// A member's whole profile as LoadDetailProfile returns it.
    /// </summary>
    public class DetailProfileInfo
    {
        public ProfileInfo profile = new ProfileInfo();
        public int Age { get; set; }
        public string StatusMessage { get; set; }
        public GenderType Gender { get; set; }
        public List<PunishmentInfo> punishmentInfoList = new List<PunishmentInfo>();
    }

    public class PunishmentInfo
    {
        public PunishmentReasonType Reason { get; set; }
        public int Count { get; set; }
        public string ValidDate { get; set; }
    }

    /// <summary>
    /// The detail code of PlayerImpl's results.
    /// </summary>
    public enum ModuleNo
    {
        PLAYER
    }
}
