/*
 * Validates edits to the player's profile (nickname, birth date, gender, status message, photo)
 * and runs each accepted edit as a coroutine that sends a request, waits for completion and then
 * reports the outcome. Invalid input is rejected at once by calling the matching result method
 * with RESULT_INVALID_PARAMETER, so the caller's callback can run before the public method
 * returns. On success each coroutine writes the new value into the PlayerInfo singleton. Every
 * path then reaches a result method that logs, invokes the callback registered in CallbackHandler
 * under the same handle, and removes it. Photo uploads are HTTP form posts to a URI built from
 * LaunchingInfo, PlayerInfo and OrangeGameInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CaldaNix.Internal;
using CaldaNix.Internal.Network;
using CaldaNix.Internal.Protocol;

namespace CaldaNix.Internal
{
    /// <summary>
    /// Holds no fields of its own; every method reads or writes the static PlayerInfo,
    /// OrangeGameInfo, LaunchingInfo and CallbackHandler.
    /// </summary>
    public class PlayerImpl
    {
        public PlayerImpl()
        {
        }
        #region public methods

        /// <summary>
        /// Returns the singleton's value as a string, or null for a type that
        /// PlayerInfo.GetProfileInfo does not handle.
        /// </summary>
        protected internal string GetPlayerProfileInfo(Talvovik.PlayerInfoType type)
        {
            return PlayerInfo.Instance.GetProfileInfo(type);
        }

        /// <summary>
        /// The handle links this request to a callback stored in CallbackHandler and is passed
        /// unchanged to the request and result methods. A null or empty nickname is reported
        /// without any network request.
        /// </summary>
        protected internal void ModifyNickname(long handle, string nickname)
        {
            if (String.IsNullOrEmpty(nickname))
            {
                OrangeLog.Error("Failed to modify nickname.");
                OnModifyNickname(handle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Invalid nickname.", (int)Talvovik.ModuleNo.PLAYER));
            }
            else
                OrangeCoroutine.AddCoroutine(RequestModifyNickname(handle, nickname));
        }

        protected internal void ModifyAge(long handle, string birthDate)
        {
            if (String.IsNullOrEmpty(birthDate))
            {
                OrangeLog.Error("Failed to modify birth date.");
                OnModifyAge(handle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Invalid birth date.", (int)Talvovik.ModuleNo.PLAYER));
            }
            else
            {
                int tmp = 0;
                // Requires exactly eight characters that parse as an int. For example, "19900115"
                // passes, "1990-1-15" fails TryParse, and "123" parses but fails the length check.
                if(!Int32.TryParse(birthDate, out tmp) || birthDate.Length != 8)
                {
                    OrangeLog.Warn("Birth date is not numeric type.");
                    OnModifyAge(handle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Birth date is not numeric type.", (int)Talvovik.ModuleNo.PLAYER));
                    return;
                }
                // The length check above guarantees these substrings exist. For example,
                // "19900115" splits into year 1990, month 1 and day 15.
                int year = Convert.ToInt32(birthDate.Substring(0, 4));
                int month = Convert.ToInt32(birthDate.Substring(4, 2));
                int day = Convert.ToInt32(birthDate.Substring(6, 2));
                // Rejects any year below 1900, a month above 12 or a day above 31. For example,
                // "18991231" and "19901301" are both reported as invalid.
                if(year < 1900 || month > 12 || day > 31)
                {
                    OrangeLog.Warn("Birth date is invalid");
                    OnModifyAge(handle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Birth date is invalid.", (int)Talvovik.ModuleNo.PLAYER));
                    return;
                }
                // The birth date string is sent as it is; the age stored locally comes from the
                // server's answer, not from this string.
                OrangeCoroutine.AddCoroutine(RequestModifyAge(handle, birthDate));
            }
        }

        /// <summary>
        /// No validation is done here; the gender value is sent as given.
        /// </summary>
        protected internal void ModifyGender(long handle, Talvovik.GenderType type)
        {
            OrangeCoroutine.AddCoroutine(RequestModifyGender(handle, type));
        }

        /// <summary>
        /// A null or empty message is reported immediately, with no request.
        /// </summary>
        protected internal void ModifyStatusMessage(long handle, string message)
        {
            if(string.IsNullOrEmpty(message))
            {
                OrangeLog.Error("Failed to modify status msg.");
                OnModifyStatusMessage(handle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Invalid status message.", (int)Talvovik.ModuleNo.PLAYER));
            }
            else
                OrangeCoroutine.AddCoroutine(RequestModifyStatusMessage(handle, message));
        }

        /// <summary>
        /// Only a null array is rejected; an empty array still goes to the upload.
        /// </summary>
        protected internal void UploadProfilePhoto(long handle, byte[] photo, Talvovik.ImageType type)
        {
            if(photo == null)
            {
                OrangeLog.Error("Failed to upload photo.");
                OnUploadProfilePhoto(handle, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Invalid photo data.", (int)Talvovik.ModuleNo.PLAYER));
            }
            else
                OrangeCoroutine.AddCoroutine(RequestUploadProfilePhoto(handle, photo, type));
        }

        #endregion

        #region coroutine

        /// <summary>
        /// The same message object builds the request and parses the answer, and it carries the
        /// handle, game number and member number.
        /// </summary>
        private IEnumerator RequestModifyNickname(long handle, string nickname)
        {
            PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            Byte[] request = msg.MakeReqModifyNickname(nickname);

            OrangeLink link = new OrangeLink(request);

            // Time.deltaTime is added once per frame, so the timeout is in game seconds scaled by
            // Time.timeScale. For example, with a RequestTimeout of 10 at 60 frames per second,
            // the wait lasts about 600 frames.
            float requestTime = 0;
            while(link.IsDone == false && requestTime < OrangeGameInfo.RequestTimeout)
            {
                requestTime += UnityEngine.Time.deltaTime;
                yield return null;
            }

            OrangeResult result = null;
            // IsDone is checked again here, so a link that finishes in the frame the timer expires
            // still counts as done rather than as a timeout.
            if(link.IsDone)
            {
                // The local nickname changes only when the server's answer reports success.
                result = msg.CheckAnsModifyNickname(link.Bytes);
                if(result.IsSuccess())
                {
                    // update local info.
                    PlayerInfo.Nickname = nickname;
                }
            }
            else
            {
                OrangeLog.Error(String.Format("Request timeout({0})", handle));
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT, null, (int)Talvovik.ModuleNo.PLAYER);
            }

            // Both the answered path and the timeout path end here, so each request produces one
            // result call.
            OnModifyNickname(handle, result);
        }

        /// <summary>
        /// Uses the same send, poll and timeout pattern as RequestModifyNickname.
        /// </summary>
        private IEnumerator RequestModifyAge(long handle, string birthDate)
        {
            PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            Byte[] request = msg.MakeReqModifyAge(birthDate);

            OrangeLink link = new OrangeLink(request);

            float requestTime = 0;
            while(link.IsDone == false && requestTime < OrangeGameInfo.RequestTimeout)
            {
                requestTime += UnityEngine.Time.deltaTime;
                yield return null;
            }

            OrangeResult result = null;
            if(link.IsDone)
            {
                int age = 0;
                // The answer parser fills age through ref. The local Age takes the server's value
                // rather than one computed from birthDate.
                result = msg.CheckAnsModifyAge(link.Bytes, ref age);
                if(result.IsSuccess())
                {
                    // update local info.
                    PlayerInfo.Instance.Age = age;
                }
            }
            else
            {
                OrangeLog.Error(String.Format("Request timeout({0})", handle));
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT, null, (int)Talvovik.ModuleNo.PLAYER);
            }

            OnModifyAge(handle, result);
        }

        /// <summary>
        /// Uses the same pattern; on success the requested gender itself is stored locally.
        /// </summary>
        private IEnumerator RequestModifyGender(long handle, Talvovik.GenderType gender)
        {
            PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            Byte[] request = msg.MakeReqModifyGender(gender);

            OrangeLink link = new OrangeLink(request);

            float requestTime = 0;
            while(link.IsDone == false && requestTime < OrangeGameInfo.RequestTimeout)
            {
                requestTime += UnityEngine.Time.deltaTime;
                yield return null;
            }
            
            OrangeResult result = null;
            if(link.IsDone)
            {
                result = msg.CheckAnsModifyGender(link.Bytes);
                if(result.IsSuccess())
                {
                    // update local info.
                    PlayerInfo.Instance.Gender = gender;
                }
            }
            else
            {
                OrangeLog.Error(String.Format("Request timeout({0})", handle));
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT, null, (int)Talvovik.ModuleNo.PLAYER);
            }

            OnModifyGender(handle, result);
        }

        /// <summary>
        /// Uses the same pattern; on success the message that was sent is stored locally.
        /// </summary>
        private IEnumerator RequestModifyStatusMessage(long handle, string statusMessage)
        {
            PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
            Byte[] request = msg.MakeReqModifyStatusMessage(statusMessage);

            OrangeLink link = new OrangeLink(request);

            float requestTime = 0;
            while(link.IsDone == false && requestTime < OrangeGameInfo.RequestTimeout)
            {
                requestTime += UnityEngine.Time.deltaTime;
                yield return null;
            }

            OrangeResult result = null;
            if(link.IsDone)
            {
                result = msg.CheckAnsModifyStatusMessage(link.Bytes);
                if(result.IsSuccess())
                {
                    PlayerInfo.Instance.StatusMessage = statusMessage;
                }
            }
            else
            {
                OrangeLog.Error(String.Format("Request timeout({0})", handle));
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT, null, (int)Talvovik.ModuleNo.PLAYER);
            }

            OnModifyStatusMessage(handle, result);
        }

        /// <summary>
        /// Posts the photo as multipart form data. After success the photo URLs are stored locally
        /// as addresses built by the client, not values returned by the server.
        /// </summary>
        private IEnumerator RequestUploadProfilePhoto(long handle, byte[] photo, Talvovik.ImageType type)
        {
            OrangeResult result = null;

            // check for photo server url
            if(string.IsNullOrEmpty(LaunchingInfo.PhotoServerURL))
            {
                // No upload URI can be built without the photo server URL, so this specific code
                // is reported and the coroutine ends before any network activity.
                result = new OrangeResult((int)ResultCode.RESULT_PLAYER_INVALID_PHOTOSERVER_URL, null, (int)Talvovik.ModuleNo.PLAYER);
                OnUploadProfilePhoto(handle, result);
                yield break;
            }

            // check for mime type
            string mime_type = null;
            string fileExt = null;
            // Chooses the MIME type and file extension for the form part. For example, PNG gives
            // "image/png" and the file name "OrangeProfileImage.png".
            switch(type)
            {
            case Talvovik.ImageType.JPG:
                mime_type = "image/jpeg";
                fileExt = "jpg";
                break;
            case Talvovik.ImageType.PNG:
                mime_type = "image/png";
                fileExt = "png";
                break;
            }

            WWWForm form = new WWWForm();
            form.AddBinaryData("fileUpload", photo, "OrangeProfileImage." + fileExt, mime_type);

            // The URI carries the member number in its path and the auth ticket, user, game and
            // service domain as query values.
            string uri = GetPhotoUploadUri();
            OrangeLog.Debug("Photo upload URI = " + uri, this);

            WWW www = new WWW(uri, form);
            // This loop stops as soon as the transfer finishes or reports an error. Unlike the
            // message requests, it does not count elapsed time.
            while(www.isDone == false && www.error == null)
            {
                yield return null;
            }

            // Success needs both a finished transfer and an empty error string.
            if(www.isDone && string.IsNullOrEmpty(www.error))
            {
                result = new OrangeResult((int)ResultCode.RESULT_SUCCESS, null, (int)Talvovik.ModuleNo.PLAYER);

                // save urls
                PlayerInfo.PhotoUrl = GetPhotoDownloadUri();
                // Passing true adds the thumbnail query, so the two URLs differ only by that query
                // value.
                PlayerInfo.ThumbnailUrl = GetPhotoDownloadUri(true);
            }
            else
            {
                // Any transfer error is reported to the caller as RESULT_REQUEST_TIMEOUT.
                OrangeLog.Error(String.Format("Request timeout({0})", handle));
                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT, null, (int)Talvovik.ModuleNo.PLAYER);
            }
            
            OnUploadProfilePhoto(handle, result);
        }

        #endregion

        #region results

        /// <summary>
        /// The "as" cast gives null when nothing is registered under the handle or the delegate is
        /// of another type. In that case no callback runs and nothing is removed. When a callback
        /// exists, it is removed after it is invoked, so a handle's callback runs at most once.
        /// </summary>
        private void OnModifyNickname(long handle, OrangeResult result)
        {
            if (result.IsSuccess())
                OrangeLog.Info("Modify nickname success.");
            else
                OrangeLog.Error("Failed to modify nickname.");

            Talvovik.OrangeDelegate Callback = CallbackHandler.GetCallback(handle) as Talvovik.OrangeDelegate;
            if(Callback != null)
            {
                Callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        /// <summary>
        /// Logs the outcome and then uses the same callback lookup, invocation and removal as
        /// OnModifyNickname.
        /// </summary>
        private void OnModifyAge(long handle, OrangeResult result)
        {
            if (result.IsSuccess())
                OrangeLog.Info("Modify birth date success.");
            else
                OrangeLog.Error("Failed to modify birth date.");

            Talvovik.OrangeDelegate Callback = CallbackHandler.GetCallback(handle) as Talvovik.OrangeDelegate;
            if(Callback != null)
            {
                Callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        /// <summary>
        /// Uses the same callback handling as the other result methods.
        /// </summary>
        private void OnModifyGender(long handle, OrangeResult result)
        {
            if (result.IsSuccess())
                OrangeLog.Info("Modify gender success.");
            else
                OrangeLog.Error("Failed to modify gender.");

            Talvovik.OrangeDelegate Callback = CallbackHandler.GetCallback(handle) as Talvovik.OrangeDelegate;
            if(Callback != null)
            {
                Callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        /// <summary>
        /// Uses the same callback handling as the other result methods.
        /// </summary>
        private void OnModifyStatusMessage(long handle, OrangeResult result)
        {
            if (result.IsSuccess())
                OrangeLog.Info("Modify status msg success.");
            else
                OrangeLog.Error("Failed to modify status msg.");

            Talvovik.OrangeDelegate Callback = CallbackHandler.GetCallback(handle) as Talvovik.OrangeDelegate;
            if(Callback != null)
            {
                Callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        /// <summary>
        /// Called both for early failures (null photo, missing server URL) and after a transfer
        /// finishes, with the same callback handling.
        /// </summary>
        private void OnUploadProfilePhoto(long handle, OrangeResult result)
        {
            if (result.IsSuccess())
                OrangeLog.Info("Upload photo success.");
            else
                OrangeLog.Error("Failed to upload photo.");

            Talvovik.OrangeDelegate Callback = CallbackHandler.GetCallback(handle) as Talvovik.OrangeDelegate;
            if (Callback != null)
            {
                Callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        #endregion

        #region etc methods

        /// <summary>
        /// Appends the profile slot path and the query values to the photo server base. For
        /// example, member 42 gives the path "hsp1_1/profiles/42/slots/1" and the query values
        /// auth, userNo=42, gameNo and serviceDomain.
        /// </summary>
        string GetPhotoUploadUri()
        {
            TalvovikUtil.Uri uri = new TalvovikUtil.Uri(LaunchingInfo.PhotoServerURL);
            uri.AddPath(String.Format("hsp1_1/profiles/{0}/slots/1", PlayerInfo.MemberNo.ToString()));
            uri.AddQueryString("auth", OrangeGameInfo.AuthTicket);
            uri.AddQueryString("userNo", PlayerInfo.MemberNo.ToString());
            uri.AddQueryString("gameNo", OrangeGameInfo.GameNo.ToString());
            uri.AddQueryString("serviceDomain", OrangeGameInfo.ServiceDomain);

            return uri.ToString();
        }

        /// <summary>
        /// Uses the upload path plus "/photo" with no auth or user query. The thumbnail flag adds
        /// only thumbnail=true.
        /// </summary>
        string GetPhotoDownloadUri(bool isThumbnail = false)
        {
            TalvovikUtil.Uri uri = new TalvovikUtil.Uri(LaunchingInfo.PhotoServerURL);
            uri.AddPath(String.Format("hsp1_1/profiles/{0}/slots/1/photo", PlayerInfo.MemberNo.ToString()));
            if(isThumbnail)
                uri.AddQueryString("thumbnail", "true");
            
            return uri.ToString();
        }

        #endregion
    }
}
