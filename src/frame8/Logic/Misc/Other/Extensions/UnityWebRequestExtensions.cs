/*
 * Reads the response's Content-Length header as a long and returns -1 when the header is missing
 * or not a valid integer.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace frame8.Logic.Misc.Other.Extensions
{
	public static class UnityWebRequestExtensions
	{
		public static long GetContentLengthFromHeader(this UnityWebRequest www)
		{
			var lenStr = www.GetResponseHeader("Content-Length");

			long l;
			return lenStr != null && long.TryParse(lenStr, out l) ? l : -1;
		}
	}
}
