/*
 * Keeps the current player's profile in one lazily created instance shared through Instance.
 * Member number, nickname and photo URLs live in the public ProfileInfo object, reached through
 * static shorthand properties. Age, gender, status message, locale, language and social fields sit
 * in private backing fields behind instance properties. Clear resets all of these to zero, NONE or
 * empty strings and runs when the instance is first created. GetProfileInfo turns a field selector
 * into a string for callers.
 */
namespace CaldaNix.Internal
{
    internal class PlayerInfo
    {
        /// <summary>
        /// Set on the first read of Instance and then reused for every later read.
        /// </summary>
        static PlayerInfo instance;

        /// <summary>
        /// Objects made here are separate from the singleton; the static properties and
        /// GetProfileInfo always go through Instance.
        /// </summary>
        public PlayerInfo()
        {
        }

        #region singleton

        public static PlayerInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    // Clear runs right after creation, so string fields start as "" rather than
                    // null.
                    instance = new PlayerInfo();

                    instance.Clear();
                }

                return instance;
            }
        }

        #endregion singleton

        #region private fields

        private Talvovik.GenderType gender;
        private int age;
        private string statusMessage;
        private string locale;
        private string language;
        private string socialUserId;
        private string socialName;
        private string socialFirstName;
        private string socialPhotoUrl;

        #endregion

        /// <summary>
        /// This public object holds the fields that the static properties below read and write.
        /// </summary>
        public Talvovik.ProfileInfo profile = new Talvovik.ProfileInfo();

        public Talvovik.GenderType Gender
        {
            get { return gender;}
            set { this.gender = value; }
        }
        public int Age
        {
            get { return age; }
            set { this.age = value; }
        }
        public string StatusMessage
        {
            get { return statusMessage; }
            set { this.statusMessage = value; }
        }
        public string Locale
        {
            get { return locale; }
            set { this.locale = value; }
        }
        public string Language
        {
            get { return language; }
            set { this.language = value; }
        }
        public string SocialUserId
        {
            get { return socialUserId; }
            set { this.socialUserId = value; }
        }
        public string SocialName
        {
            get { return socialName; }
            set { this.socialName = value; }
        }
        public string SocialFirstName
        {
            get { return socialFirstName; }
            set { this.socialFirstName = value; }
        }
        /// <summary>
        /// This property is write-only, and GetProfileInfo has no case that returns this value.
        /// </summary>
        public string SocialPhotoURL
        {
            set { this.socialPhotoUrl = value; }
        }

        #region profile static properties

        /// <summary>
        /// The member number appears in every request message and in both photo URIs; it is 0 after
        /// Clear.
        /// </summary>
        public static long MemberNo
        {
            get { return Instance.profile.MemberNo; }
            set { PlayerInfo.Instance.profile.MemberNo = value; }
        }
        /// <summary>
        /// This property is write-only; the value is read back through GetProfileInfo with
        /// NICKNAME.
        /// </summary>
        public static string Nickname
        {
            set { PlayerInfo.Instance.profile.Nickname = value; }
        }
        public static string PhotoUrl
        {
            set { PlayerInfo.Instance.profile.PhotoURL = value; }
        }
        public static string ThumbnailUrl
        {
            set { PlayerInfo.Instance.profile.ThumbnailURL = value; }
        }

        #endregion

        /// <summary>
        /// Resets the profile object's fields in place and keeps the same profile object, so
        /// holders of that object see the reset.
        /// </summary>
        public void Clear()
        {
            profile.MemberNo = 0L;
            profile.Nickname = "";
            profile.PhotoURL = "";
            profile.ThumbnailURL = "";

            this.Age = 0;
            this.Gender = Talvovik.GenderType.NONE;
            this.StatusMessage = "";
            this.Language = "";
            this.Locale = "";
            this.SocialUserId = "";
            this.SocialName = "";
            this.SocialFirstName = "";
            this.SocialPhotoURL = "";
        }

        /// <summary>
        /// Reads through Instance rather than this, so calling it on any PlayerInfo object returns
        /// the singleton's data. Age and gender are converted to text; for example, after Clear
        /// they give "0" and "NONE". Any type without a case returns null.
        /// </summary>
        public string GetProfileInfo(Talvovik.PlayerInfoType type)
        {
            switch(type)
            {
            case Talvovik.PlayerInfoType.MEMBERNO:
                return Instance.profile.MemberNo.ToString();
            case Talvovik.PlayerInfoType.NICKNAME:
                return Instance.profile.Nickname;
            case Talvovik.PlayerInfoType.AGE:
                return Instance.Age.ToString();
            case Talvovik.PlayerInfoType.GENDER:
                return Instance.Gender.ToString();
            case Talvovik.PlayerInfoType.STATUS_MESSAGE:
                return Instance.StatusMessage;
            case Talvovik.PlayerInfoType.LOCALE:
                return Instance.Locale;
            case Talvovik.PlayerInfoType.LANGUAGE:
                return Instance.Language;
            case Talvovik.PlayerInfoType.PHOTO_URL:
                return Instance.profile.PhotoURL;
            case Talvovik.PlayerInfoType.THUMBNAIL_URL:
                return Instance.profile.ThumbnailURL;
            case Talvovik.PlayerInfoType.SOCIAL_USERID:
                return Instance.SocialUserId;
            case Talvovik.PlayerInfoType.SOCIAL_NAME:
                return Instance.SocialName;
            case Talvovik.PlayerInfoType.SOCIAL_FIRSTNAME:
                return Instance.SocialFirstName;
            default:
                return null;
            }
        }
    }
}
