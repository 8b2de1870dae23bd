/*
 * Accepts three kinds of profile request keyed by a caller handle: a bulk profile load, a
 * detail-profile load and a photo download. Each one checks its arguments and then queues a
 * coroutine through OrangeCoroutine. The coroutine sends the request and polls once per frame
 * until the transfer is done or until OrangeGameInfo.RequestTimeout seconds of Time.deltaTime have
 * built up. It then decodes the reply through ProfileMessage, or takes the WWW texture, and passes
 * the result and payload to the matching On* method. That method invokes, and then removes, the
 * delegate that CallbackHandler holds for the handle. A callback of the expected delegate type
 * must be registered under the handle, or the outcome is only logged.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Talvovik;
using CaldaNix.Internal.Protocol;
using CaldaNix.Internal.Network;

namespace CaldaNix.Internal
{
    /// <summary>
    /// Runs each request as a coroutine and reports through the callback registered under its
    /// handle. Every path ends in one On* call, with result code 0 for success, 1 for a timeout or a
    /// failed photo transfer and 3 for an invalid argument.
    /// </summary>
    public class ProfileImpl
    {
        /// <summary>
        /// Most member numbers sent in one load request. RequestLoadProfile splits longer lists
        /// into batches of this size.
        /// </summary>
        private readonly int MAX_MEMBER_COUNT = 500;

        public ProfileImpl()
        {
        }

        /// <summary>
        /// A null or empty list is reported as an invalid parameter right away, so the callback
        /// runs inside this call and no coroutine is queued.
        /// </summary>
        protected internal void LoadProfile(long handle, List<long> memberNoList)
        {
            if(TalvovikUtil.IsNullorEmpty(memberNoList))
            {
                OrangeLog.Error("Failed to load profile.");

                OnLoadProfile(handle, null, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Invalid member number list."));
                return;
            }

            OrangeCoroutine.AddCoroutine(RequestLoadProfile(handle, memberNoList));
        }

        protected internal void LoadDetailProfile(long handle, long memberNo)
        {
            // A member number of 0 is replaced with the local player's PlayerInfo.MemberNo before
            // the request is queued.
            if(0 == memberNo)
            {
                memberNo = PlayerInfo.MemberNo;
            }

            OrangeCoroutine.AddCoroutine(RequestLoadDetailProfile(handle, memberNo));
        }

        protected internal void DownloadProfilePhoto(long handle, string photoUrl)
        {
            // A null or empty URL is reported synchronously as an invalid parameter, and no
            // download is started.
            if(string.IsNullOrEmpty(photoUrl))
            {
                OrangeLog.Error("Failed to download photo.");

                OnDownloadProfilePhoto(handle, null, new OrangeResult((int)ResultCode.RESULT_INVALID_PARAMETER, "Invalid photo URL."));
                return;
            }

            OrangeCoroutine.AddCoroutine(RequestDownloadProfilePhoto(handle, photoUrl));
        }


        private IEnumerator RequestLoadProfile(long handle, List<long> memberNoList)
        {
            // Every batch of this call shares one transaction id. The detail request passes its
            // handle in that position instead.
            long transactionId = TalvovikUtil.CreateTransactionId();

            int iteration = 0;
            if(0 != memberNoList.Count)
            {
                // This is ceiling division. For example, 1200 ids give (1199 / 500) + 1 = 3
                // batches, 500 give 1, and 501 give 2. An empty list leaves 0 batches, so
                // OnLoadProfile gets success with a null dictionary.
                iteration = (memberNoList.Count - 1) / MAX_MEMBER_COUNT + 1;
            }

            // Starts as null and goes by ref into CheckAnsLoadProfile on each batch. Whether that
            // call creates or extends the dictionary is decided there.
            Dictionary<long, ProfileInfo> profileDic = null;
            OrangeResult result = new OrangeResult((int)ResultCode.RESULT_SUCCESS);

            for(int i = 0; i < iteration; ++i)
            {
                ProfileMessage message =
                    new ProfileMessage(transactionId, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);

                int startIndex = i * MAX_MEMBER_COUNT;
                int count = MAX_MEMBER_COUNT;
                // The last batch takes the remainder. With 1200 ids the ranges are 0-499, 500-999
                // and 1000-1199, where count = 1200 % 500 = 200. An exact multiple has remainder
                // 0, so its last batch stays at 500.
                if((i == (iteration - 1)) && (0 != memberNoList.Count % MAX_MEMBER_COUNT))
                    count = memberNoList.Count % MAX_MEMBER_COUNT;

                byte[] bytes = message.MakeReqLoadProfile(memberNoList.GetRange(startIndex, count));

                OrangeLink orangeLink = new OrangeLink(bytes, false, false);

                // The timer restarts for each batch, so a call of n batches can wait up to n ×
                // RequestTimeout in total.
                float retryTimer = 0.0f;
                while((true != orangeLink.IsDone) &&
                      (retryTimer < OrangeGameInfo.RequestTimeout))
                {
                    // Time.deltaTime is scaled by Time.timeScale, so this timeout follows game
                    // time. Yielding null resumes on the next frame.
                    retryTimer += Time.deltaTime;
                    yield return null;
                }
                if(true == orangeLink.IsDone)
                {
                    result = message.CheckAnsLoadProfile(orangeLink.Bytes, ref profileDic);
                    if(true == result.IsSuccess())
                    {
                        OrangeLog.Debug("Load profile success. Iteration:" + i);
                    }
                    else
                    {
                        // A failed batch throws away everything loaded so far. The caller gets
                        // null with the failing result, never a partial dictionary.
                        profileDic = null;
                        break;
                    }
                }
                else
                {
                    OrangeLog.Error(string.Format("Request timeout({0})", handle));

                    result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);
                    profileDic = null;
                    break;
                }
            }

            // Success, a failed reply and a timeout all reach this single callback call.
            OnLoadProfile(handle, profileDic, result);
        }
        
        private IEnumerator RequestLoadDetailProfile(long handle, long memberNo)
        {
            // The handle is passed where RequestLoadProfile passes a fresh transaction id.
            ProfileMessage message =
                new ProfileMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);

            byte[] sendBytes = message.MakeReqLoadDetailProfile(memberNo);

            OrangeLink orangeLink = new OrangeLink(sendBytes, false, false);

            float retryTimer = 0.0f;
            while((true != orangeLink.IsDone) &&
                  (retryTimer < OrangeGameInfo.RequestTimeout))
            {
                retryTimer += Time.deltaTime;
                yield return null;
            }

            OrangeResult result;
            DetailProfileInfo detailProfile = null;
            if(true == orangeLink.IsDone)
            {
                // Fills detailProfile by ref. On a timeout it stays null.
                result = message.CheckAnsLoadDetailProfile(orangeLink.Bytes, ref detailProfile);
            }
            else
            {
                OrangeLog.Error(string.Format("Request timeout({0})", handle));

                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);
            }

            OnLoadDetailProfile(handle, detailProfile, result);
        }

        private IEnumerator RequestDownloadProfilePhoto(long handle, string photoURL)
        {
            WWW www = new WWW(photoURL);

            float retryTimer = 0.0f;
            while((true != www.isDone) &&
                  (retryTimer < OrangeGameInfo.RequestTimeout))
            {
                retryTimer += Time.deltaTime;
                yield return null;
            }

            OrangeResult result = null;
            Texture2D photo = null;

            // Success needs the transfer both done and free of errors. A finished transfer that
            // reports an error takes the else branch, so it is logged and reported with the
            // timeout code too.
            if(true == www.isDone && string.IsNullOrEmpty(www.error))
            {
                result = new OrangeResult((int)ResultCode.RESULT_SUCCESS);
                photo = www.texture;
            }
            else
            {
                OrangeLog.Error(string.Format("Request timeout({0})", handle));

                result = new OrangeResult((int)ResultCode.RESULT_REQUEST_TIMEOUT);
            }

            OnDownloadProfilePhoto(handle, photo, result);
        }

        // Callback
        private void OnLoadProfile(long handle, Dictionary<long, ProfileInfo> profileDic,
                                                OrangeResult result)
        {
            if(true == result.IsSuccess())
                OrangeLog.Info("Load profile success.");
            else
                OrangeLog.Error("Failed to load profile.");

            // The 'as' cast gives null when nothing is registered or the delegate is of another
            // type. In that case nothing is invoked and the registration is left in place.
            ProfileDelegate finishCallback =
                CallbackHandler.GetCallback(handle) as ProfileDelegate;
            if(null != finishCallback)
            {
                finishCallback(result, profileDic);

                // Removal comes after the invocation, so each handle is answered once and then
                // freed.
                CallbackHandler.RemoveCallback(handle);
            }
        }

        private void OnLoadDetailProfile(long handle, DetailProfileInfo detailProfile,
                                                      OrangeResult result)
        {
            if(true == result.IsSuccess())
                OrangeLog.Info("Load detail profile success.");
            else
                OrangeLog.Error("Failed to load detail profile.");

            DetailProfileDelegate finishCallback =
                CallbackHandler.GetCallback(handle) as DetailProfileDelegate;
            if(null != finishCallback)
            {
                finishCallback(result, detailProfile);

                CallbackHandler.RemoveCallback(handle);
            }
        }

        private void OnDownloadProfilePhoto(long handle, Texture2D photo, OrangeResult result)
        {
            if(true == result.IsSuccess())
                OrangeLog.Info("Download photo success.");
            else
                OrangeLog.Error("Failed to download photo.");

            PhotoDelegate finishCallback =
                CallbackHandler.GetCallback(handle) as PhotoDelegate;
            if(null != finishCallback)
            {
                finishCallback(result, photo);

                CallbackHandler.RemoveCallback(handle);
            }
        }
    }
}
