using UnityEngine;


using Wizard;
// using Asset;  (no such namespace; nothing here used it)



//拡張しやすい様派生クラス
public partial class UIAtlasSet : UIBase
{
	[SerializeField]
	private UIManager.ViewScene ViewScene;

	/// <summary>
	/// ゲーム起動から一回だけ呼ばれる処理
	/// </summary>
	public override void onFirstStart()
	{
		base.onFirstStart();
	}

	/// <summary>
	/// 明示的に一回だけ設定される
	/// </summary>
	protected override void onOpen()
	{
		base.onOpen();

		// Asset setup runs as a coroutine on this object, so onOpen returns before it finishes.
		StartCoroutine(assetSetting());
	}
}
