/*
 * Builds and parses the messages that change the player's own profile: nickname, birth date,
 * gender and status message. Each change is a pair: the MakeReq method fills a request, stamps its
 * header through SetReqHeader, sets memberNo from the PlayerMemberNo given to the constructor and
 * serializes it; the matching CheckAns method deserializes the answer bytes and returns
 * CheckServerResponse on its header. Only the birth-date answer carries data back.
 */
using System;

namespace CaldaNix.Internal.Protocol
{
	class PlayerMessage : Message
	{
		public PlayerMessage(long transactionId, int gameNo, long memberNo)
		{
			TransactionId = transactionId;
			GameNo = gameNo;
			PlayerMemberNo = memberNo;
		}

		#region [ Convert Methods ]
		/// <summary>
		/// Maps MALE to "M" and FEMALE to "F"; NONE and any other value become an empty string.
		/// ProfileMessage reads "M" and "F" back the same way.
		/// </summary>
		private string ConvertGenderTypeToString(Talvovik.GenderType gender)
		{
			switch (gender)
			{
				case Talvovik.GenderType.NONE:
					return "";
				case Talvovik.GenderType.MALE:
					return "M";
				case Talvovik.GenderType.FEMALE:
					return "F";
				default:
					return "";
			}			
		}
		#endregion

		public byte[] MakeReqModifyNickname(string nickname)
		{
			ReqSetNickname reqModifyNickname = new ReqSetNickname();
			SetReqHeader(ref reqModifyNickname.header);

			reqModifyNickname.memberNo = PlayerMemberNo;
			reqModifyNickname.nickname = nickname;

			return Serialize(reqModifyNickname);
		}
		
		public OrangeResult CheckAnsModifyNickname(byte[] resBytes)
		{
			AnsSetNickname ansModifyNickname = Deserialize<AnsSetNickname>(resBytes);
			return CheckServerResponse(ansModifyNickname.header);
		}

		/// <summary>
		/// The birth date string is sent exactly as given; the server answers with an age.
		/// </summary>
		public byte[] MakeReqModifyAge(string birthDate)
		{
			ReqSetBirthDate reqModifyAge = new ReqSetBirthDate();
			SetReqHeader(ref reqModifyAge.header);

			reqModifyAge.memberNo = PlayerMemberNo;
			reqModifyAge.birthDate = birthDate;

			return Serialize(reqModifyAge);
		}

		/// <summary>
		/// The age is written only when the response succeeds, so on failure the caller's value is
		/// left unchanged.
		/// </summary>
		public OrangeResult CheckAnsModifyAge(byte[] resBytes, ref int age)
		{
			AnsSetBirthDate ansModifyAge = Deserialize<AnsSetBirthDate>(resBytes);
			OrangeResult ret = CheckServerResponse(ansModifyAge.header);

			if (ret.IsSuccess())
				age = ansModifyAge.age;

			return ret;
		}

		public byte[] MakeReqModifyGender(Talvovik.GenderType gender)
		{
			ReqSetGender reqModifyGender = new ReqSetGender();
			SetReqHeader(ref reqModifyGender.header);

			reqModifyGender.memberNo = PlayerMemberNo;
			reqModifyGender.gender = ConvertGenderTypeToString(gender);

			return Serialize(reqModifyGender);
		}

		public OrangeResult CheckAnsModifyGender(byte[] resBytes)
		{
			AnsSetGender ansModifyGender = Deserialize<AnsSetGender>(resBytes);
			return CheckServerResponse(ansModifyGender.header);
		}

		public byte[] MakeReqModifyStatusMessage(string statusMessage)
		{
			ReqSetTodayWord reqModifyStatusMessage = new ReqSetTodayWord();
			SetReqHeader(ref reqModifyStatusMessage.header);

			reqModifyStatusMessage.memberNo = PlayerMemberNo;
			reqModifyStatusMessage.todayWord = statusMessage;

			return Serialize(reqModifyStatusMessage);
		}

		public OrangeResult CheckAnsModifyStatusMessage(byte[] resBytes)
		{
			AnsSetTodayWord ansModifyStatusMessage = Deserialize<AnsSetTodayWord>(resBytes);
			return CheckServerResponse(ansModifyStatusMessage.header);
		}

	}
}
