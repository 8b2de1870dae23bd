using System.Collections.Generic;

namespace Talvovik
{
    /// <summary>
    /// Obtained through OrangeImpl.GetComponent&lt;IProfile&gt;(). Each callback's data argument
    /// defaults to null, so it can be null when only a result is passed.
    /// </summary>
    public interface IProfile
    {
        /// <summary>
        /// 사용자의 프로필을 서버로 부터 load한다. (용량이 큰 사진파일을 제외한 일반 정보만 load 할 때 사용)
        /// @attention profile을 처리해는 다른 API들처럼, 호출되면 서버에 메시지를 보낸 후 결과가 오면 
        /// 
        /// @param memberNoList 프로필을 요청할 memberNo 들
        /// @param callback : 성공 시 OrangeResult.data : System.Collection.Generic.Dictionary<long, ProfileInfo> 타입으로 saveProfile() 에서 캐싱된 프로필을 반환한다.
        /// </summary>
        void LoadProfile(List<long> memberNoList, ProfileDelegate callback);
        
        /// <summary>
        /// 사용자의 모든 프로필을 서버로 부터 load한다. (용량이 큰 사진파일을 포함한 모든 정보를 load할 때 사용)
        /// @attention profile을 처리해는 다른 API들처럼, 호출되면 서버에 메시지를 보낸 후 결과가 오면 
        /// 
        /// @param memberNo : 프로필을 요청할 memberNo
        /// @param callback : 성공 시 OrangeResult.data : Talvovik.DetailProfileInfo 타입으로 캐싱된 상세 프로필을 반환한다.
        /// </summary>
        void LoadDetailProfile(long memberNo, DetailProfileDelegate callback);
        
        /// <summary>
        /// 특정 사용자의 프로필 사진을 HSP 프로필 서버로부터 다운 받는다. 
        /// (프로필 서버를 통해 게임서버의 자원에 접근하지 않고 직접 다운받기 위함, 
        /// 다운 받은 이미지는 LoadProfile() 호출 시 캐싱된 profile에 포함시킨다.)
        /// </summary>
        /// <param name="photoUrl">다운받을 photoUrl</param>
        void DownloadProfilePhoto(string photoUrl, PhotoDelegate callback);
    }
}
