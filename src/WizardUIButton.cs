/*
 * Extends UIButton so that pressing runs onPress and releasing runs onRelease, after UIButton's
 * own press handling and only while the button is enabled.
 */
using System.Collections.Generic;

/// <summary>
/// 押したとき・離したときにも処理を呼べるボタン (長押しで情報を出し、離して消すなど)
/// </summary>
public class WizardUIButton : UIButton
{
	/// <summary>押したときに呼ぶ処理</summary>
	public List<EventDelegate> onPress = new List<EventDelegate>();

	/// <summary>離したときに呼ぶ処理</summary>
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		if (!isEnabled)
		{
			return;
		}
		EventDelegate.Execute(isPressed ? onPress : onRelease);
	}
}
