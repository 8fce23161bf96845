using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// A button of the quest selection: set up from its data, shows its thumbnail, greys out when
	/// it can't be played, hands a selection to its page (SelectChara) and goes on when decided.
	/// </summary>
	public abstract class QuestSelectionButtonBase : MonoBehaviour
	{
		protected IQuestSelectionPage _questSelectionPage;

		/// <summary>
		/// The page that the button reports to; set by the page when it lays the buttons out.
		/// </summary>
		public void SetPage(IQuestSelectionPage page)
		{
			_questSelectionPage = page;
		}

		public abstract void Initialize(QuestSelectionButtonData data, bool isOpenExtra, bool isLastDay, Action onClick = null);

		protected abstract void SetTexture(string textureId);

		protected abstract void SetButtonRootToGrey(bool isGrey);

		public abstract void SelectChara();

		public abstract void OnDecideButtonClick();
	}
}
