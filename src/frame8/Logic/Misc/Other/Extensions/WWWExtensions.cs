/*
 * Reads Content-Length from a WWW response's headers and returns -1 when the header is missing or
 * unparsable.
 */
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
	public static class WWWExtensions
	{
		public static long GetContentLengthFromHeader(this WWW www)
		{
			string lenStr;
			long len;
			return (www.responseHeaders.TryGetValue("Content-Length", out lenStr) && long.TryParse(lenStr, out len)) ? len : -1;
		}
	}
}
