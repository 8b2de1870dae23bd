using System.Collections.Generic;
using CaldaNix.Internal;

namespace Talvovik.Component
{
    /// <summary>
    /// IAuth as OrangeImpl.GetComponent hands it out; each call goes on to AuthImpl, which
    /// registers the callback itself.
    /// </summary>
    internal class Auth : AuthImpl, IAuth
    {
        public void Login(LoginType loginType, IDictionary<string, string> datas, OrangeDelegate onLoginCompleted)
        {
            if (loginType == LoginType.GUEST)
                HspGuestLogin(onLoginCompleted);
            else
                HspLogin(loginType, datas, onLoginCompleted);
        }

        /// <summary>
        /// Every social login of this kit goes with an access token that the game obtained, so
        /// this takes the same routes as Login.
        /// </summary>
        public void LoginWithAccessToken(LoginType loginType, IDictionary<string, string> datas, OrangeDelegate onLoginCompleted)
        {
            Login(loginType, datas, onLoginCompleted);
        }

        public void Logout(OrangeDelegate onLogoutCompleted)
        {
            HspLogout(onLogoutCompleted);
        }

        public void TestLogin(string uuid, OrangeDelegate onLoginCompleted)
        {
            HspGuestLogin(onLoginCompleted, uuid);
        }
    }
}
