using System.Collections.Generic;

namespace Cute
{
	/// <summary>
	/// List helpers.
	/// </summary>
	public static class ListExtension
	{
		/// <summary>
		/// Puts the list in a random order in place (Fisher-Yates: every order is as likely).
		/// </summary>
		public static void FisherYatesShuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}
	}
}
