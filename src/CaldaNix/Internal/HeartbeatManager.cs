/*
 * Sends a heartbeat every HeartbeatInterval seconds while the player is logged in, as a coroutine
 * started by a successful login. Each goes out as a push: written once, with no reply read.
 */
using System.Collections;
using UnityEngine;

using Talvovik;
using CaldaNix.Internal.Network;
using CaldaNix.Internal.Protocol;

namespace CaldaNix.Internal
{
	class HeartbeatManager
	{
		public static void StartSendHeartbeat()
		{
			OrangeCoroutine.AddCoroutine(SendHeartbeat());
		}

		public static IEnumerator SendHeartbeat()
		{
			while (true)
			{
				// waiting interval
				float acc = 0f;
				while (acc < OrangeGameInfo.HeartbeatInterval)
				{
					// IsLoggedIn is checked only while waiting, so a heartbeat already sent still
					// runs to its timeout before the loop notices a logout.
					if (!OrangeGameInfo.IsLoggedIn)
						yield break;
					acc += Time.deltaTime;
					yield return null;
				}

				HeartbeatMessage p = new HeartbeatMessage(TalvovikUtil.CreateTransactionId(), OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
				byte[] reqBytes = p.MakeReqHeartbeat((int)OrangeGameInfo.Platform, OrangeGameInfo.GameVersion, OrangeGameInfo.SdkVersion);

				OrangeLink link = new OrangeLink(reqBytes, true, false);

				acc = 0f;

				// checking timeout
				while (!link.IsDone && acc < OrangeGameInfo.RequestTimeout)
				{
					acc += Time.deltaTime;
					yield return null;
				}

				// check if it fails only
				if (!link.IsDone)
                {
					// A timed-out heartbeat is only logged; the loop keeps running and the session
					// is not ended.
					OrangeLog.Error("Failed to send heartbeat.");
                }
                
                // parsing reply packet is not needed in heartbeat
            }
        }
	}
}
