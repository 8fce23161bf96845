/*
 * Fills one drumroll row with one icon per bonus of the rotation info that the parent dialog
 * returns for this row's index. It keeps the created sprites so that the drumroll's color and tilt
 * can be pushed onto all of them on every update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// どの期間のマイロテかを選択するダイアログの各アイテム
	/// </summary>
	public class MyRotationPeriodSelectDialogItem : UtilityDrumrollItemCustomize
	{
		[SerializeField]
		private	MyRotationPeriodSelectDialog    _parent;
		
        [SerializeField]
        private UIGrid                          _grid;

		[SerializeField]
		private GameObject						_iconOriginal;
		
		private	List<UISprite>					_spriteList = new List<UISprite>();

		/// <summary>
		/// ドラムロールアイテムの縦サイズ変更時に呼ばれるコールバック
		/// </summary>
		public override void OnUpdate(float angle, Color32 color)
		{
			foreach (var sprite in _spriteList)
			{
				sprite.color = color;
				sprite.transform.localEulerAngles = Vector3.right * angle;
			}
		}
		
		public override void OnInitialize(int index)
		{
			MyRotationInfo	myRotationInfo = _parent.GetMyRotationInfo(index);
			
			// The template stays hidden so that only the clones added below are shown, and each
			// clone is activated after it is copied.
			_iconOriginal.SetActive(false);
			
			foreach (var ability in myRotationInfo.Abilities)
			{
				var icon = NGUITools.AddChild(_grid.gameObject, _iconOriginal);
				var sprite = icon.GetComponent<UISprite>();
				sprite.spriteName = ability.IconName;
				icon.SetActive(true);
				_spriteList.Add(sprite);
			}
			this._grid.Reposition();
		}
	}
}
