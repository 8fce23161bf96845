using System;
using System.Collections;

namespace Wizard
{
	/// <summary>Helpers of the screens' coroutines.</summary>
	public static class UIUtility
	{
		//! Waits frame by frame until the condition holds.
		public static IEnumerator WaitUntil(Func<bool> condition)
		{
			while (!condition())
			{
				yield return null;
			}
		}
	}
}
