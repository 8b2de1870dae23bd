/*
 * Keeps the login ticket fresh by posting the current member number, game id, access token and web
 * identifier to a renewal server on a fixed interval. StartRenewTicket only queues RenewTicket on
 * OrangeCoroutine, so nothing advances unless OrangeCoroutine.StartCoroutine is called repeatedly.
 * The coroutine parses OrangeGameInfo.GameInfoString once. It then loops: it waits RenewalInterval
 * seconds of summed frame time, posts the form, and on success writes the new values back into
 * GameInfoString, Token and AuthTicket. It ends when a logout is seen during a wait, or when a
 * required value is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CaldaNix.Internal
{
    internal class TicketRenewalManager
    {
        public static void StartRenewTicket()
        {
            OrangeCoroutine.AddCoroutine(RenewTicket());
        }
        
        public static IEnumerator RenewTicket()
        {
            string[] tokens = OrangeGameInfo.GameInfoString.Split('&');
            string memberNo = null;
            string gameId = null;
            string accessToken = null;
            string webIdentifier = null;
            
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            foreach (string token in tokens)
            {
                // The token is split at the first '=', so a value may itself contain '='; "P4=a=b"
                // gives key "P4" and value "a=b".
                int seperatorIndex = token.IndexOf('=');
                string key = token.Substring(0, seperatorIndex);
                string value = token.Substring(seperatorIndex + 1);
                
                if (key.Equals("P0")) memberNo = value;
                else if (key.Equals("P1")) gameId = value;
                else if (key.Equals("P4")) accessToken = value;
                else if (key.Equals("P8")) webIdentifier = value;
                // Every pair is kept, not just the four picked out, so the string can be rebuilt
                // with all other keys intact. Add throws if a key appears twice.
                dataDic.Add(key, value);
            }
            
            while (true)
            {
                // Checked at the start of every cycle, so an empty token taken from a renewal
                // response ends the loop on the next pass.
                if (string.IsNullOrEmpty(memberNo) || string.IsNullOrEmpty(gameId) ||
                    string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(webIdentifier))
                {
                    OrangeLog.Error("Failed to renew game infos. invalid parameter.");
                    yield break;
                }
                
                // Elapsed time restarts each cycle. With an interval of 600 at 60 frames per
                // second, the wait is about 36000 frames.
                float needTime = 0;	
                while (needTime < OrangeGameInfo.RenewalInterval)
                {
                    // Logout is checked on every frame of the wait, so renewal stops within one
                    // frame of logging out.
                    if (!OrangeGameInfo.IsLoggedIn)
                        yield break;

                    needTime += Time.deltaTime;
                    yield return null;
                }
                
                WWWForm form = new WWWForm();
                form.AddField("memberno", memberNo);
                form.AddField("gameid", gameId);
                form.AddField("accesstoken", accessToken);
                form.AddField("webidentifier", webIdentifier);
                WWW w = new WWW(OrangeGameInfo.TicketRenewalServerAddress, form);
                while (!w.isDone)
                    yield return null;
                
                if (string.IsNullOrEmpty(w.error) && !string.IsNullOrEmpty(w.text))
                {
                    OrangeLog.Debug("ticket renewal success.");
                    
                    // response is json
                    var data = JsonSerializer.DeserializeTicketRenewalData(w.text);
                    accessToken = data[JsonSerializer.LOGIN_KEY_TOAST_ACCESS_TOKEN];
                    webIdentifier = data[JsonSerializer.LOGIN_KEY_HG_WEB_TICKET];
                    
                    // Updated in the dictionary so the rebuilt string carries the renewed values
                    // under their original keys.
                    dataDic["P4"] = accessToken;
                    dataDic["P8"] = webIdentifier;
                    
                    StringBuilder infoBuilder = new StringBuilder();
                    // Rebuilds the "key=value" pairs joined by '&', adding a separator only
                    // between pairs.
                    foreach (var pair in dataDic)
                    {
                        if (infoBuilder.Length != 0)
                            infoBuilder.Append("&");
                        infoBuilder.Append(string.Format("{0}={1}", pair.Key, pair.Value));
                    }
                    
                    OrangeGameInfo.GameInfoString = infoBuilder.ToString();
                    OrangeGameInfo.Token = accessToken;
                    OrangeGameInfo.AuthTicket = OrangeGameInfo.MakeAuthTicket(accessToken, LaunchingInfo.ClientId);
                    OrangeLog.Debug("renewed game info string.");
                }
                else
                {
                    if (!string.IsNullOrEmpty(w.error))
                        OrangeLog.Info("Failed to get response of renewing game infos. error:" + w.error);
                    // The loop keeps going after a failure and retries after the next full
                    // interval with the old values.
                    OrangeLog.Error("Failed to renew game infos.");
                }
            }
        }
    }
}
