namespace Talvovik
{
    /// <summary>
    /// Selects which field GetPlayerProfile returns.
    /// </summary>
    public enum PlayerInfoType
    {
        MEMBERNO,
        NICKNAME,
        AGE,
        GENDER,
        STATUS_MESSAGE,
        LOCALE,
        LANGUAGE,
        PHOTO_URL,
        THUMBNAIL_URL,
        SOCIAL_USERID,
        SOCIAL_NAME,
        SOCIAL_FIRSTNAME
    }
        
    /// <summary>
    /// Values are explicit, so reordering the members does not change their numbers.
    /// </summary>
    public enum GenderType
    {
        NONE = 0,
        MALE = 1,
        FEMALE = 2
    }    
    
    public enum PunishmentReasonType 
    {
        STATUS_MESSAGE, 
        PHOTO
    }
    
    public enum ImageType
    {
        JPG, PNG
    }
    
    /// <summary>
    /// Obtained through OrangeImpl.GetComponent&lt;IPlayer&gt;(). Every change is reported through
    /// the OrangeDelegate argument.
    /// </summary>
    public interface IPlayer
    {
        /// <summary>
        /// 사용자의 기본 정보 조회합니다.(JSON 포맷의 문자열)
        /// 해당 정보는 다른 사용자의 정보는 프로필을 통해 획득할 수 있습니다.
        /// </summary>
        string GetPlayerProfile(PlayerInfoType type);        
    
        /// <summary>
        /// 사용자의 닉네임을 수정한다.
        /// </summary>
        /// <param name="nickname">닉네임</param>
        void ModifyNickname(string nickname, OrangeDelegate callback);
        
        /// <summary>
        /// 사용자의 생년월일을 수정한다.
        /// </summary>
        /// <param name="birth">생년월일(8자리 숫자 문자열)</param>
        void ModifyAge(string birth, OrangeDelegate callback);
        
        /// <summary>
        /// 사용자의 성별을 수정한다.
        /// </summary>
        /// <param name="gender">남자 / 여자</param>
        void ModifyGender(GenderType gender, OrangeDelegate callback);
        
        /// <summary>
        /// 사용자의 상태 메시지를 수정한다.
        /// </summary>
        void ModifyStatusMessage(string statusMessage, OrangeDelegate callback);
        
        /// <summary>
        /// 사용자의 프로필 사진을 변경합니다.
        /// </summary>
        /// <param name="photo">업로드할 사진 데이터</param>
        void UploadProfilePhoto(byte[] photo, ImageType type, OrangeDelegate callback);
    }
}
