using System.Collections.Generic;
using CaldaNix.Internal;

namespace Talvovik
{
    /// <summary>
    /// Selects the login flow in Login and LoginWithAccessToken.
    /// </summary>
    public enum LoginType
    {
        GUEST,
        FACEBOOK,
        HANGAME
    }
    
    /// <summary>
    /// Obtained through OrangeImpl.GetComponent&lt;IAuth&gt;() after Init. Completion and failure
    /// are reported through the OrangeDelegate argument.
    /// </summary>
    public interface IAuth
    {
        /// <summary>
        /// Application의 Facebook 로그인 또는 Hanagame 계정 로그인을 통해 서비스에 로그인합니다.
        /// 적합한 로그인 타입을 통해 로그인 시나리오를 구현하도록 합니다. (로컬 로그인 정보에 대한 로그인 유지 처리)
        /// 
        /// <para>C#으로 API 호출전 반드시 Init 먼저 호출 필요</para>
        /// </summary>
        /// <param name="loginType">로그인 타입</param>
        /// <param name="datas">로그인 데이터 (currying 방식)</param>
        void Login(LoginType loginType, IDictionary<string, string> datas, OrangeDelegate onLoginCompleted);

        /// <summary>
        /// Application의 Facebook 로그인 또는 Hanagame 계정 로그인을 통해 서비스에 로그인합니다.
        /// LoginType별 application 으로 부터 미리 인증처리 획득한 Access Token 값으로 로그인합니다.
        /// 
        /// <para>C#으로 API 호출전 반드시 Init 먼저 호출 필요</para>
        /// </summary>
        /// <param name="loginType">로그인 타입</param>
        /// <param name="datas">로그인 데이터 (currying 방식)</param>
        void LoginWithAccessToken(LoginType loginType, IDictionary<string, string> datas, OrangeDelegate onLoginCompleted);
        
        /// <summary>
        /// Application에서 인증정보 관련 로그아웃 처리과 HSP service logout 을 진행합니다.
        /// </summary>
        void Logout(OrangeDelegate onLogoutCompleted);

        /// <summary>
        /// 테스트를 위해 uuid 값으로 로그인을 수행한다. (HSP 개발 단계에서만 활용)
        /// @attention Init()을 선행 되어야 정상 테스트 가능
        /// </summary>
        /// <param name="uuid">CESC DB 상에 저장되는 member uuid</param>
        void TestLogin(string uuid, OrangeDelegate onLoginCompleted);
    }
}
