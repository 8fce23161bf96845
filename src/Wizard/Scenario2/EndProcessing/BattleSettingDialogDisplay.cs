/*
 * Shows the first-battle settings dialog only when the chapter id equals CHAPTER_1, and holds the
 * end sequence until the dialog's close callback clears isActive.
 */
using System.Collections;
using Wizard.Dialog.Setting;

namespace Wizard.Scenario2.EndProcessing
{
	public class BattleSettingDialogDisplay : IEndProcessing
	{
		private static readonly string CHAPTER_1 = "1";
		
		
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			if (parameter.StoryInfo.ChapterId == CHAPTER_1) yield return DisplayCoroutine();
		}

		private static IEnumerator DisplayCoroutine()
		{
			var isActive = true;

			SettingFirstBattle.Create(() => {
				isActive = false;
			});

			while (isActive) yield return null;
		}
	}
}
