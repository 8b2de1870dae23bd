using System.Collections.Generic;

namespace Talvovik
{
    /// <summary>
    /// Obtained through OrangeImpl.GetComponent&lt;ILaunching&gt;(). OrangeResult has no message
    /// table entry for the 100-range launching codes, so their Message is "" unless one is given.
    /// </summary>
    public interface ILaunching
    {
        /// <summary>
        /// 서버로 부터 HSP Service 관련 정보를 load 합니다.
        /// @attention C# 버전에 경우에는 login 선행으로 처리되어야 합니다.
        /// </summary>
        void LoadLaunchingInfo(OrangeDelegate callback);

        /// <summary>
        /// Launching 서버로 부터 상태값을 체크 합니다.
        /// 
        /// @return bool 체크 상태값
        ///             - true : 정상, false : 비정상
        /// @param out result 비정상 상태값 상세정보 값
        /// 
        /// 에러 코드 (발생 가능한 에러)
        ///  - HSPEC_LAUNCHING_REQUIRE_UPDATE : 게임 업데이트 필요
        ///  - HSPEC_LAUNCHING_RECOMMEND_UPDATE : 게임 업데이트 권장
        ///  - HSPEC_LAUNCHING_ALL_INSPECTION : 전체 Service 점검 중/대기 중
        ///  - HSPEC_LAUNCHING_GAME_INSPECTION : 전체 Service 점검 중/대기 중
        ///  - HSPEC_LAUNCHING_PLATFORM_INSPECTION : Platform 점검 중/대기 중
        ///  - HSPEC_LAUNCHING_BLOCKED_DEVICE : 차단된 Service.
        /// </summary>
        bool CheckLaunchingState(out OrangeResult result);

        /// <summary>
        /// 서비스 launching 에서 제공하는 변수의 값을 제공합니다.
        ///  - 실시간 제어 값
        /// 
        /// @param key 키
        /// </summary>
        string GetLaunchingData(string key);

        /// <summary>
        /// 서비스 launching 에서 제공하는 변수의 over values 제공합니다.
        ///  - 실시간 제어 값
        /// </summary>
        Dictionary<string, string> GetLaunchingDataAll();
    }
}
