/*
 * Builds profile lookup requests and turns their answers into Talvovik profile types, with the
 * player's PlayerMemberNo sent as requester. The batch pair loads many members with online state
 * into a dictionary; the detail pair loads one member with age, gender, status message and
 * punishments. In both answers the photo and thumbnail URLs come from the profile's reserved
 * string, parsed by JsonSerializer.DeserializeJSONImageURL.
 */
using System;
using System.Collections.Generic;

namespace CaldaNix.Internal.Protocol
{
	class ProfileMessage : Message
	{
		public ProfileMessage(long transactionID, int gameNo, long memberNo)
		{
			TransactionId = transactionID;
			GameNo = gameNo;
			PlayerMemberNo = memberNo;
		}

		#region [ Convert Methods ]
		/// <summary>
		/// String.Equals here is case-sensitive, so "M" gives MALE and "F" gives FEMALE, while
		/// null, empty, "m" or any other text gives NONE.
		/// </summary>
		private Talvovik.GenderType ConvertStringToGenderType(string gender)
		{
			Talvovik.GenderType result = Talvovik.GenderType.NONE;
			
			if (false == String.IsNullOrEmpty(gender))
			{
				if (gender.Equals("M"))
					result = Talvovik.GenderType.MALE;
				else if (gender.Equals("F"))
					result = Talvovik.GenderType.FEMALE;
			}

			return result;
		}
		#endregion

		public byte[] MakeReqLoadProfile(List<long> memberNoList)
		{
			ReqGetProfileOnlineList reqLoadProfile = new ReqGetProfileOnlineList();
			SetReqHeader(ref reqLoadProfile.header);

			reqLoadProfile.requesterMemberNo = PlayerMemberNo;
			reqLoadProfile.memberNoList = memberNoList;

			return Serialize(reqLoadProfile);
		}

		/// <summary>
		/// On success a null profileDic is created, otherwise new entries are added to the existing
		/// one. Dictionary.Add throws on a key already present, so passing back a dictionary that
		/// already holds one of the answered members stops the loop partway, keeping the entries
		/// added before it.
		/// </summary>
		public OrangeResult CheckAnsLoadProfile(byte[] resBytes, ref Dictionary<long, Talvovik.ProfileInfo> profileDic)
		{
			AnsGetProfileOnlineList ansLoadProfile = Deserialize<AnsGetProfileOnlineList>(resBytes);
			OrangeResult ret = CheckServerResponse(ansLoadProfile.header);
			
			if (ret.IsSuccess())
			{
				if (null == profileDic)
					profileDic = new Dictionary<long, Talvovik.ProfileInfo>();
					
				Talvovik.ProfileInfo profileInfo;
				Dictionary<string, string> reservedParsingResult;
				
				foreach (var pair in ansLoadProfile.profileMap)
				{
					profileInfo = new Talvovik.ProfileInfo();
					profileInfo.IsOnline = pair.Value.online;
					profileInfo.MemberNo = pair.Value.memberNo;
					profileInfo.Nickname = pair.Value.nickname;
					profileInfo.LastLoggedInTime = pair.Value.lastLoginTime;

					// Each key is checked before reading, so a reserved string without a photo or
					// thumbnail leaves that URL at its default.
					reservedParsingResult = JsonSerializer.DeserializeJSONImageURL(pair.Value.reserved);
												
					if (reservedParsingResult.ContainsKey(JsonSerializer.IMAGE_URL_KEY_PHOTO))
					{
						profileInfo.PhotoURL = reservedParsingResult[JsonSerializer.IMAGE_URL_KEY_PHOTO];
					}
	
					if (reservedParsingResult.ContainsKey(JsonSerializer.IMAGE_URL_KEY_THUMBNAIL))
					{
						profileInfo.ThumbnailURL = reservedParsingResult[JsonSerializer.IMAGE_URL_KEY_THUMBNAIL];
					}
					
					// Entries are keyed by the answer map's key, not by the memberNo field copied
					// above.
					profileDic.Add(pair.Key, profileInfo);
				}
			}
			
			return ret;
		}
		
	
		public byte[] MakeReqLoadDetailProfile(long memberNo)
		{
			ReqGetProfileDetail reqLoadDetail = new ReqGetProfileDetail();
			SetReqHeader(ref reqLoadDetail.header);

			reqLoadDetail.requesterMemberNo = PlayerMemberNo;
			reqLoadDetail.memberNo = memberNo;
			
			return Serialize(reqLoadDetail);
		}

		public OrangeResult CheckAnsLoadDetailProfile(byte[] resBytes, ref Talvovik.DetailProfileInfo detailProfile)
		{
			AnsGetProfileDetail ansLoadProfileDetail = Deserialize<AnsGetProfileDetail>(resBytes);
			OrangeResult ret = CheckServerResponse(ansLoadProfileDetail.header);
			
			if (ret.IsSuccess())
			{
				// A new object replaces the caller's detailProfile only on success; on failure the
				// reference passed in is kept.
				detailProfile = new Talvovik.DetailProfileInfo();
				detailProfile.profile.MemberNo = ansLoadProfileDetail.profile.memberNo;
				detailProfile.profile.Nickname = ansLoadProfileDetail.profile.nickname;
				detailProfile.profile.LastLoggedInTime = ansLoadProfileDetail.profile.lastLoginTime;
				detailProfile.Age = ansLoadProfileDetail.age;
				detailProfile.StatusMessage = ansLoadProfileDetail.todayWord;
				detailProfile.Gender = ConvertStringToGenderType(ansLoadProfileDetail.gender);

				Dictionary<string, string> reservedParsingResult;
								
				reservedParsingResult = JsonSerializer.DeserializeJSONImageURL(ansLoadProfileDetail.profile.reserved);

				if (reservedParsingResult.ContainsKey(JsonSerializer.IMAGE_URL_KEY_PHOTO))
				{
					detailProfile.profile.PhotoURL = reservedParsingResult[JsonSerializer.IMAGE_URL_KEY_PHOTO];
				}

				if (reservedParsingResult.ContainsKey(JsonSerializer.IMAGE_URL_KEY_THUMBNAIL))
				{
					detailProfile.profile.ThumbnailURL = reservedParsingResult[JsonSerializer.IMAGE_URL_KEY_THUMBNAIL];
				}
				
				Talvovik.PunishmentInfo punishmentInfo;
												
				foreach (var punishInfo in ansLoadProfileDetail.punishInfoList)
				{
					punishmentInfo = new Talvovik.PunishmentInfo();

					// "todayWord" maps to STATUS_MESSAGE and "photo" to PHOTO; any other code
					// leaves Reason at its default, yet the entry is still added with its count
					// and valid date.
					if (punishInfo.punishCode == "todayWord")
						punishmentInfo.Reason = Talvovik.PunishmentReasonType.STATUS_MESSAGE;
					else if (punishInfo.punishCode == "photo")
						punishmentInfo.Reason = Talvovik.PunishmentReasonType.PHOTO;

					punishmentInfo.Count = punishInfo.punishCount;
					punishmentInfo.ValidDate = punishInfo.punishValidDate;

					detailProfile.punishmentInfoList.Add(punishmentInfo);
				}
			}
			
			return ret;
		}
	
	}
}
