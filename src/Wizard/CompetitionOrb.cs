/*
 * Shows one orb as Win, Lose or Empty: Initialize switches on the matching effect, icon and, when
 * asked, a win or lose label, then sets the title text.
 */
using UnityEngine;

namespace Wizard
{
	public class CompetitionOrb : MonoBehaviour
	{
		[SerializeField] private GameObject _winEffect;
		[SerializeField] private GameObject _loseEffect;
		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private GameObject _winIcon;
		[SerializeField] private GameObject _loseIcon;
		[SerializeField] private GameObject _emptyIcon;
		[SerializeField] private UILabel _winLabel;
		[SerializeField] private UILabel _loseLabel;
		
		public void Initialize(CompetitionOrbData data, bool isUseWinLoseLabel = false)
		{
			var status = data.Status;
			// Without the label option, both win and lose labels stay hidden whatever the status.
			if (isUseWinLoseLabel == false)
			{
				_winLabel.gameObject.SetActive(false);
				_loseLabel.gameObject.SetActive(false);
			}
			else
			{
				if (status == CompetitionOrbData.OrbStatus.Empty)
				{
					_winLabel.gameObject.SetActive(false);
					_loseLabel.gameObject.SetActive(false);
				}
				// Each label shows only for its own status, so an Empty orb ends with neither
				// label visible.
				_winLabel.gameObject.SetActive(status == CompetitionOrbData.OrbStatus.Win);
				_loseLabel.gameObject.SetActive(status == CompetitionOrbData.OrbStatus.Lose);
			}
			// Effects and icons follow the status regardless of the label option; for Win, Lose or
			// Empty exactly one of the three icons is on.
			_winEffect.SetActive(status == CompetitionOrbData.OrbStatus.Win);
			_loseEffect.SetActive(status == CompetitionOrbData.OrbStatus.Lose);
			_winIcon.SetActive(status == CompetitionOrbData.OrbStatus.Win);
			_loseIcon.SetActive(status == CompetitionOrbData.OrbStatus.Lose);
			_emptyIcon.SetActive(status == CompetitionOrbData.OrbStatus.Empty);
			_titleLabel.text = data.TitleText;
		}
	}
}
