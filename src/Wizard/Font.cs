/*
 * Checks whether a character, or every character of a string, lies in printable ASCII, codes 32
 * through 126.
 */
using UnityEngine;

namespace Wizard
{
    public class Font
	{
		private const int MIN_TsukuAOldMin = 32;
		private const int MAX_TsukuAOldMin = 126;
		/// <summary>
		/// An empty string returns true.
		/// </summary>
		static public bool IsSupported_TsukuAOldMin(string str)
		{
			for (int i = 0; i < str.Length; i++)
			{
				if (!IsSupported_TsukuAOldMin(str[i])) return false;
			}
			return true;
		}
		
		static public bool IsSupported_TsukuAOldMin(char ch)
		{
			int cnt = (int)(ch);
			return MIN_TsukuAOldMin <= cnt && cnt <= MAX_TsukuAOldMin;
		}
	}
}
