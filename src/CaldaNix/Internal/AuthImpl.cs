/*
 * Drives client login and logout as Unity coroutines. Each public entry registers the caller's
 * callback with CallbackHandler to get a handle. It then starts a request coroutine that polls an
 * OrangeLink or WWW each frame until it finishes or OrangeGameInfo.RequestTimeout runs out. Social
 * logins first trade the SNS token at the auth gateway, then pass the returned access token to the
 * same server login that Standalone Hangame uses. Every login path ends in OnLogin, which records
 * state in the static OrangeGameInfo and PlayerInfo, starts heartbeats on success, and invokes and
 * releases the callback; logout ends in OnLogout, which clears that shared state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Talvovik;
using CaldaNix.Internal.Network;
using CaldaNix.Internal.Protocol;

namespace CaldaNix.Internal
{
    public class AuthImpl
    {
        /// <summary>
        /// Guards against overlapping logins: a login entry sets STATE_WAIT before starting its
        /// request, and OnLogin sets STATE_COMPLETED whatever the outcome, except for a refused
        /// duplicate call, which leaves the pending login waiting.
        /// </summary>
        private enum ProcessStatus
        {
            STATE_INITIATE,
            STATE_WAIT,
            STATE_COMPLETED
        }

        private ProcessStatus loginState = ProcessStatus.STATE_INITIATE;

        public AuthImpl()
        {
        }

        /// <summary>
        /// Starts a guest login whose result arrives later through callback, never as a return
        /// value. A non-empty uuid replaces the stored client device id before any request is
        /// built, because the request coroutines read OrangeGameInfo.ClientUdid.
        /// </summary>
        internal protected void HspGuestLogin(object callback, string uuid = null /* Used by Unity editor only */)
        {
            long hHandle = CallbackHandler.AddCallback(callback);

            // A call made while a login is pending is answered at once with
            // RESULT_DUPLICATED_REQUEST, through the handle just registered for it, so that
            // caller still gets its callback.
            if (loginState == ProcessStatus.STATE_WAIT)
            {
                this.OnLogin(hHandle, new OrangeResult((int)ResultCode.RESULT_DUPLICATED_REQUEST));
                return;
            }

            loginState = ProcessStatus.STATE_WAIT;

            if (!string.IsNullOrEmpty(uuid))
                OrangeGameInfo.ClientUdid = uuid;

            // IsLoggedIn is cleared before the request, so a heartbeat loop left from an earlier
            // session exits at its next waiting frame.
            OrangeGameInfo.LoginType = LoginType.GUEST;
            OrangeGameInfo.IsLoggedIn = false;

            // IsToastGame selects which guest request message is built; both coroutines report
            // through OnRequestLogin.
            if (OrangeGameInfo.IsToastGame)
                OrangeCoroutine.AddCoroutine(RequestToastGuestLogin(hHandle));
            else
                OrangeCoroutine.AddCoroutine(RequestPeldevioGuestLogin(hHandle));
        }

        /// <summary>
        /// Starts a social-account login. datas must hold accessToken, the SNS token. Without it
        /// the login fails with RESULT_INVALID_PARAMETER after the wait state was set, and
        /// OnLogin then marks it completed.
        /// </summary>
        internal protected void HspLogin(LoginType loginType, IDictionary<string, string> datas, object callback)
        {
            long hHandle = CallbackHandler.AddCallback(callback);

            if (loginState == ProcessStatus.STATE_WAIT)
            {
                this.OnLogin(hHandle, new OrangeResult((int)ResultCode.RESULT_DUPLICATED_REQUEST));
                return;
            }

            loginState = ProcessStatus.STATE_WAIT;

            OrangeGameInfo.LoginType = loginType;
            OrangeGameInfo.IsLoggedIn = false;

            String domain = null;
            String appId = null;
            String appSecret = null;

            String accessToken;
            if (!datas.TryGetValue("accessToken", out accessToken))
            {
                this.OnLogin(hHandle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER));
                return;
            }

            // Picks the gateway's SNS code and the app id and secret from LaunchingInfo for the
            // chosen provider.
            switch (loginType)
            {
                case LoginType.FACEBOOK:
                    domain = "facebook";
                    appId = LaunchingInfo.FBAppId;
                    appSecret = LaunchingInfo.FBAppSecret;
                    break;
                case LoginType.HANGAME:
                    domain = "hangame";
                    appId = LaunchingInfo.HGAppId;
                    appSecret = LaunchingInfo.HGAppSecret;

                    // Standalone Hangame skips the gateway and sends the given token straight to
                    // the server login. datas must then also hold gameInfoString, or the login
                    // fails with RESULT_INVALID_PARAMETER.
                    if (OrangeGameInfo.Platform == Platform.Standalone)
                    {
                        String gameInfoString;
                        if (!datas.TryGetValue("gameInfoString", out gameInfoString))
                        {
                            this.OnLogin(hHandle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER));
                            return;
                        }
                        OrangeGameInfo.GameInfoString = gameInfoString;
                        OrangeCoroutine.AddCoroutine(RequestToastLogin(hHandle, accessToken));
                        return;
                    }
                    break;
            }

            // Two-step route: the gateway trades the SNS token for an access token, then
            // RequestToastLogin runs with that token under the same handle.
            OrangeCoroutine.AddCoroutine(AuthenticateToToast(hHandle, domain, LaunchingInfo.ClientId, appId, appSecret, accessToken));
        }

        /// <summary>
        /// Logout neither checks nor changes loginState. It sends the session token stored at login
        /// and reports through OnLogout, which clears state only when the server accepts.
        /// </summary>
        internal protected void HspLogout(object callback)
        {
            long hHandle = CallbackHandler.AddCallback(callback);
            OrangeCoroutine.AddCoroutine(RequestToastLogout(hHandle));
        }

        #region Private Methods

        /// <summary>
        /// 네오게임 서버에게 게스트의 인증을 요청한다.
        /// 인증이 수행되면 토큰을 발급받아 클라이언트가 저장한후 이후 게임서버로의 요청시
        /// 매번 함께 보내어 인증을 검증받아야 한다.
        /// </summary>
        /// <param name="handle">인증 요청 결과를 수신할 콜백의 핸들</param>
        private IEnumerator RequestPeldevioGuestLogin(long handle)
        {
            AuthMessage p = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            byte[] reqBytes = p.MakeReqPeldevioGuestLogin(OrangeGameInfo.ServiceDomain, LaunchingInfo.ClientId, OrangeGameInfo.ClientUdid);

            OrangeLink link = new OrangeLink(reqBytes, false, false);

            // checking timeout
            float acc = 0f;
            // Polls once per frame, adding Time.deltaTime, so RequestTimeout is measured in
            // seconds; at 60 fps a 10-second timeout is about 600 frames. The same loop shape
            // guards every request in this class.
            while (!link.IsDone && acc < OrangeGameInfo.RequestTimeout)
            {
                acc += Time.deltaTime;
                yield return null;
            }

            // parsing reply packet
            OrangeResult result = null;
            long memberNo = 0;
            string nickname = null;
            string profile = null;
            string thumbnail = null;
            string token = null;

            // On timeout the out values keep their defaults; OnRequestLogin copies them only when
            // result succeeds.
            if (link.IsDone)
                result = p.CheckAnsPeldevioGuestLogin(link.Bytes, ref memberNo, ref nickname, ref profile, ref thumbnail, ref token);
            else
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);

            OnRequestLogin(handle, memberNo, nickname, profile, thumbnail, token, result);
        }

        private IEnumerator RequestToastGuestLogin(long handle)
        {
            AuthMessage p = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            // Unlike the Peldevio guest request, this one also carries OrangeGameInfo.OAuthProvider.
            byte[] reqBytes = p.MakeReqToastGuestLogin(OrangeGameInfo.ServiceDomain, LaunchingInfo.ClientId, OrangeGameInfo.OAuthProvider, OrangeGameInfo.ClientUdid);

            OrangeLink link = new OrangeLink(reqBytes, false, false);

            // checking timeout
            float acc = 0f;
            while (!link.IsDone && acc < OrangeGameInfo.RequestTimeout)
            {
                acc += Time.deltaTime;
                yield return null;
            }

            // parsing reply packet
            OrangeResult result = null;
            long memberNo = 0;
            string nickname = null;
            string profile = null;
            string thumbnail = null;
            string token = null;

            if (link.IsDone)
                result = p.CheckAnsToastGuestLogin(link.Bytes, ref memberNo, ref nickname, ref profile, ref thumbnail, ref token);
            else
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);

            OnRequestLogin(handle, memberNo, nickname, profile, thumbnail, token, result);
        }

        /// <summary>
        /// Server login used both for Standalone Hangame with the caller's token and for gateway
        /// logins with the traded access token; the reply is parsed into the same fields as the
        /// guest replies.
        /// </summary>
        private IEnumerator RequestToastLogin(long handle, string accessToken)
        {
            AuthMessage p = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            byte[] reqBytes = p.MakeReqToastLogin(OrangeGameInfo.GameNo.ToString(), null, accessToken, OrangeGameInfo.ServiceDomain, LaunchingInfo.ClientId, OrangeGameInfo.OAuthProvider);
            
            OrangeLink link = new OrangeLink(reqBytes, false, false);

            // checking timeout
            float acc = 0f;
            while (!link.IsDone && acc < OrangeGameInfo.RequestTimeout)
            {
                acc += Time.deltaTime;
                yield return null;
            }

            // parsing reply packet
            OrangeResult result = null;
            long memberNo = 0;
            string nickname = null;
            string profile = null;
            string thumbnail = null;
            string token = null;

            if (link.IsDone)
                result = p.CheckAnsToastLogin(link.Bytes, ref memberNo, ref nickname, ref profile, ref thumbnail, ref token);
            else
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);

            OnRequestLogin(handle, memberNo, nickname, profile, thumbnail, token, result);
        }

        private IEnumerator RequestToastLogout(long handle)
        {
            AuthMessage p = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            // Sends the session token that OnRequestLogin stored at login; the reply carries only
            // a result, which goes to OnLogout.
            byte[] reqBytes = p.MakeReqToastLogout(OrangeGameInfo.ServiceDomain, LaunchingInfo.ClientId, OrangeGameInfo.Token);

            OrangeLink link = new OrangeLink(reqBytes, false, false);

            // checking timeout
            float acc = 0f;
            while (!link.IsDone && acc < OrangeGameInfo.RequestTimeout)
            {
                acc += Time.deltaTime;
                yield return null;
            }

            // parsing reply packet
            OrangeResult result;
            if (link.IsDone)
                result = p.CheckAnsToastLogout(link.Bytes);
            else
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);

            this.OnLogout(handle, result);
        }

        private IEnumerator AuthenticateToToast(long handle, string domain, string clientId, string appId, string appSecret, string accessToken)
        {
            // useAgreement is passed as false here, so this request always carries agreeYn=N.
            string uri = MakeUriForToastAuth(false, domain, clientId, appId, appSecret, accessToken);

            WWW www = new WWW(uri);
            float acc = 0f;

            while (!www.isDone && acc < OrangeGameInfo.RequestTimeout)
            {
                acc += Time.deltaTime;
                yield return null;
            }

            string ticket = null;
            OrangeResult result = null;

            if (!www.isDone)
            {
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);
            }
            else
            {
                // A transport error and a body with no usable access token both map to
                // RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION.
                if (www.error != null)
                {
                    result = new OrangeResult((int)ResultCode.RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION);
                }
                else
                {
                    // On success the handle is handed to RequestToastLogin and this coroutine
                    // exits without calling OnLogin. The callback stays registered and fires once,
                    // after the server login finishes.
                    ticket = ExtractToastAccessToken(www.text);
                    if (ticket != null)
                    {
                        OrangeCoroutine.AddCoroutine(RequestToastLogin(handle, ticket));
                        yield break;
                    }
                    result = new OrangeResult((int)ResultCode.RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION);
                }
            }

            this.OnLogin(handle, result);
        }

        /// <summary>
        /// Single exit for every login path, including rejected duplicate calls and gateway
        /// failures.
        /// </summary>
        private void OnLogin(long handle, OrangeResult result)
        {
            bool duplicated = result.Code == (int)ResultCode.RESULT_DUPLICATED_REQUEST;
            if (!duplicated)
                loginState = ProcessStatus.STATE_COMPLETED;

            if (result.IsSuccess())
            {
                // The heartbeat loop ends by itself once IsLoggedIn goes false. Standalone Hangame
                // sessions also start ticket renewal.
                HeartbeatManager.StartSendHeartbeat();
                if (OrangeGameInfo.LoginType == LoginType.HANGAME && OrangeGameInfo.Platform == Platform.Standalone)
                {
                    TicketRenewalManager.StartRenewTicket();
                }
                OrangeGameInfo.IsLoggedIn = true;
                // For example, LoginType.FACEBOOK is stored as "facebook".
                OrangeGameInfo.LoggedInType = OrangeGameInfo.LoginType.ToString().ToLower();
            }
            //Log out 및 로그인 실패 시 GameInfoString 값 초기화
            else if (!duplicated)
            {
                OrangeGameInfo.GameInfoString = "";
            }

            // Only a callback of type OrangeDelegate is invoked. It is removed after it runs, so a
            // later lookup on the same handle finds nothing.
            var callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
            if (callback != null)
            {
                callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        private void OnLogout(long handle, OrangeResult result)
        {
            // On failure the session flags, token, ticket and player data are left as they were.
            if (result.IsSuccess())
            {
                // Clearing IsLoggedIn also ends the heartbeat coroutine at its next waiting
                // frame.
                OrangeGameInfo.IsLoggedIn = false;
                OrangeGameInfo.LoggedInType = "";
                PlayerInfo.Instance.Clear();
                OrangeGameInfo.AuthTicket = "";
                OrangeGameInfo.GameInfoString = "";
                OrangeLink.Close();
            }

            var callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
            if (callback != null)
            {
                callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        /// <summary>
        /// Copies the server's member data and token into the shared static state only on success.
        /// The auth ticket is derived from that token and LaunchingInfo.ClientId.
        /// </summary>
        private void OnRequestLogin(long handle, long memberNo, string nickname, string photo, string thumbnail, string token, OrangeResult result)
        {
            if (result.IsSuccess())
            {
                PlayerInfo.MemberNo = memberNo;
                PlayerInfo.Nickname = nickname;
                PlayerInfo.PhotoUrl = photo;
                PlayerInfo.ThumbnailUrl = thumbnail;

                OrangeGameInfo.Token = token;
                OrangeGameInfo.AuthTicket = OrangeGameInfo.MakeAuthTicket(token, LaunchingInfo.ClientId);
            }
            else if (result.Code == (int)ResultCode.RESULT_SERVER_ERROR && result.DetailCode == 1310831)
            {
                // Server status 1310831 marks a punished user. It is only logged; the failure
                // still reaches the caller unchanged through OnLogin.
                OrangeLog.Debug("Player is a punished user");
            }

            this.OnLogin(handle, result);
        }

        /// <summary>
        /// Takes the span from the first '{' to the last '}', so a wrapped body such as
        /// cb({"accessToken":"t"}) yields {"accessToken":"t"}. Returns null when either brace is
        /// missing or the key is absent.
        /// </summary>
        private string ExtractToastAccessToken(string authData)
        {
            string ticket = null;

            int beginIndex = authData.IndexOf('{');
            int endIndex = authData.LastIndexOf('}');

            if (beginIndex != -1 && endIndex != -1)
            {
                var info = JsonSerializer.DeserializeJSONToastAuthInfo(authData.Substring(beginIndex, endIndex - beginIndex + 1));
                info.TryGetValue(JsonSerializer.LOGIN_KEY_TOAST_ACCESS_TOKEN, out ticket);
            }

            return ticket;
        }

        /// <summary>
        /// Appends tokenLogin.nhn to ToastAuthUrl and adds the SNS code, credentials and token as
        /// escaped query parameters. AddPath appends without a separator, so ToastAuthUrl needs a
        /// trailing '/'.
        /// </summary>
        private string MakeUriForToastAuth(bool useAgreement, string domain, string clientId, string appId, string appSecret, string token)
        {
            string doAgree = useAgreement ? "Y" : "N";
            TalvovikUtil.Uri uri = new TalvovikUtil.Uri(LaunchingInfo.ToastAuthUrl);
            uri.AddPath("tokenLogin.nhn");
            uri.AddQueryString("agreeYn", doAgree);
            uri.AddQueryString("snsCd", domain);
            uri.AddQueryString("clientId", LaunchingInfo.ClientId);
            uri.AddQueryString("snsClientId", appId);
            uri.AddQueryString("snsClientSecret", appSecret);
            uri.AddQueryString("snsToken", token);
            return uri.ToString();
        }

        #endregion
    }
}
