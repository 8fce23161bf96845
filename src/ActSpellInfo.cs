/*
 * When the component starts, fills the title label with the Battle_0118 entry from SystemText.
 */
using UnityEngine;
using static Wizard.Data;

public class ActSpellInfo : MonoBehaviour
{
	[SerializeField]
	private UILabel TitleLabel;

	private void Start()
	{
		TitleLabel.text = SystemText.Get("Battle_0118");
	}
}
