/*
 * Keeps pending callbacks in a static map keyed by random 64-bit transaction ids, so replies that
 * arrive later can find their caller by handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Talvovik;

namespace CaldaNix.Internal
{
	class CallbackHandler
	{
		private static Dictionary<Int64, System.Object> handlerDic = new Dictionary<Int64, System.Object>();
		
		/// <summary>
		/// Returns a handle even for a null callback, which is not stored, so GetCallback later
		/// returns null; if the id already exists, the earlier entry is kept.
		/// </summary>
		internal static Int64 AddCallback(System.Object callback)
		{
			Int64 hHandle = TalvovikUtil.CreateTransactionId();
			if (callback != null && !handlerDic.ContainsKey(hHandle))
				handlerDic.Add(hHandle, callback);
			return hHandle;
		}

		public static System.Object GetCallback(Int64 handle)
		{
			if (handlerDic.ContainsKey(handle))
				return handlerDic[handle];
			return null;
		}

		public static void RemoveCallback(Int64 handle)
		{
			if (handlerDic.ContainsKey(handle))
				handlerDic.Remove(handle);
		}
	}
}
