/*
 * Helpers for building the auth gateway URL and deriving device and transaction identifiers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Talvovik;

namespace CaldaNix.Internal
{
	class TalvovikUtil
	{
		public class Uri
		{
			private UriBuilder uri;
			public Uri(string baseUri)
			{
				uri = new UriBuilder(baseUri);
			}

			public void AddPath(string path)
			{
				uri.Path += path;
			}

			public void AddQueryString(string key, string value)
			{
				string param = key + "=" + System.Uri.EscapeDataString(value);
				// UriBuilder.Query returns the query with its leading '?' and adds one back when
				// set, so the '?' is stripped before appending to avoid '??'.
				if (uri.Query != null && uri.Query.Length > 1)
					uri.Query = uri.Query.Substring(1) + "&" + param;
				else
					uri.Query = param;
			}

			public override string ToString()
			{
				return uri.ToString();
			}
		}
	
		/// <summary>
		/// Reduces the device id to 20 hex chars. An id whose length is not 40 is first SHA-1
		/// hashed into 40 hex chars. Then hex pair i is XORed with pair i+10; for example "ab" at
		/// offset 0 and "0f" at offset 20 give "a4". A 40-char id that is not hex makes
		/// Convert.ToByte throw.
		/// </summary>
		public static string CreateClientUdid()
		{
			string udid = SystemInfo.deviceUniqueIdentifier;

			if (udid.Length != 40)
			{
				System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
				var hashed = sha1.ComputeHash(Encoding.UTF8.GetBytes(udid));

				StringBuilder sb_result = new StringBuilder();
				foreach (var b in hashed)
				{
					sb_result.Append(b.ToString("x2"));
				}

				udid = sb_result.ToString();
			}

			byte[] result = new byte[10];
			for (int i = 0; i < result.Length; i++)
			{
				byte x = Convert.ToByte(udid.Substring(i * 2, 2), 16);
				byte y = Convert.ToByte(udid.Substring(i * 2 + 20, 2), 16);
				result[i] = (byte)(x ^ y);
			}

			var sb = new StringBuilder();
			for (int i = 0; i < result.Length; i++)
			{
				sb.Append(result[i].ToString("x2"));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Folds a new GUID's 16 bytes into two 64-bit values by shifting each byte in, then XORs
		/// the two into one id; uniqueness rests on randomness and is never checked.
		/// </summary>
		public static Int64 CreateTransactionId()
		{
			Int64 result = 0;

			Int64 msb = 0;
			Int64 lsb = 0;

			Guid guid = Guid.NewGuid();
			byte[] guidBuf = guid.ToByteArray();

			for (int i = 0; i < 8; i++)
			{
				msb <<= 8;
				msb |= guidBuf[i];
			}

			for (int i = 8; i < 16; i++)
			{
				lsb <<= 8;
				lsb |= guidBuf[i];
			}

			result ^= msb;
			result ^= lsb;

			return result;
		}

        /// <summary>
        /// Returns true both for null and for a collection with zero elements.
        /// </summary>
        public static bool IsNullorEmpty<T>(ICollection<T> collection)
        {
            if (collection != null)
            {
                return collection.Count == 0;
            }

            return true;
        }
	}
}
