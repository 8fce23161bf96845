/*
 * Keeps the live DetailMgr in a static so GetCamera can reach the detail camera without a
 * reference, and hides the main or sub detail panel only while it shows the given card. Awake
 * registers each new instance over the last; OnDestroy clears the static only for its own
 * instance.
 */
using UnityEngine;

/// <summary>
/// バトル画面のカード詳細
/// 詳細パネル (メイン / サブ) と、詳細で表示するカードの面 (フォロワー・スペル・アミュレット) を持つ。
/// </summary>
public class DetailMgr : MonoBehaviour
{
	private static DetailMgr _instance;

	// 詳細を映すカメラ (詳細の上のタッチはこのカメラのレイで調べる)
	[SerializeField]
	private Camera _detailCamera;

	[SerializeField]
	public GameObject DetailNormal;
	[SerializeField]
	public GameObject DetailSkill;
	[SerializeField]
	public GameObject DetailField;

	[SerializeField]
	public DetailPanelControl DetailPanelControl;
	[SerializeField]
	public DetailPanelControl SubDetailPanelControl;

	/// <summary>サブ詳細パネルのオブジェクト</summary>
	public GameObject SubDetailPanel
	{
		get { return this.SubDetailPanelControl.gameObject; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		// A newer DetailMgr that woke before this one is destroyed stays registered.
		if( _instance == this )
		{
			_instance = null;
		}
	}

	/// <summary>詳細を映しているカメラ</summary>
	public static Camera GetCamera()
	{
		// Needs an awake DetailMgr; _instance is null before Awake and after OnDestroy.
		return _instance._detailCamera;
	}

	/// <summary>そのカードを表示しているときだけメイン詳細を隠す</summary>
	public void HideDetailPanel( BattleCardBase card )
	{
		// A panel showing another card is left open.
		if( this.DetailPanelControl.IsShow && this.DetailPanelControl._card == card )
		{
			this.DetailPanelControl.Hide();
		}
	}

	/// <summary>そのカードを表示しているときだけサブ詳細を隠す</summary>
	public void HideSubDetailPanel( BattleCardBase card )
	{
		if( this.SubDetailPanelControl.IsShow && this.SubDetailPanelControl._card == card )
		{
			this.SubDetailPanelControl.Hide();
		}
	}
}
