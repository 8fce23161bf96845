/*
 * Makes the base class's ResetChildPositions callable from outside as resetItems.
 */
using UnityEngine;

public class UIWrapContentWizard : UIWrapContent
{
	/// <summary>
	/// 子要素の配置情報をリセットして最初から並べるようにします
	/// </summary>
	public void resetItems()
	{
		ResetChildPositions();
	}
}
