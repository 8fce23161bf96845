/*
 * Holds the parts of a battle card object for other code to use. Its only behaviour is switching
 * labels on and off. It does this through the UILabel component's enabled flag, not the
 * GameObject, so a hidden label's object and children stay active. Labels left unassigned are
 * skipped.
 */
using UnityEngine;

/// <summary>
/// バトルのカードのオブジェクトが持つ部品の参照 (見た目のメッシュ、ラベル、枠のエフェクト、当たり判定)
/// カードの見た目を作るときに設定され、カードのビューや演出がここから部品を取る。
/// </summary>
public class CardTemplate : MonoBehaviour
{
	/// <summary>カードを包むオブジェクト (回転や子の付け替えの親)</summary>
	public GameObject CardWrapObjTemp;

	/// <summary>カードの当たり判定</summary>
	public BoxCollider Collider;

	/// <summary>キャンセルさせないための当たり判定</summary>
	public BoxCollider NotCancelCollider;

	/// <summary>手札などで見せる通常のカードの見た目</summary>
	public Transform CardNormalTemp;
	public LODGroup CardNormalLodGroup;
	public MeshRenderer NormalCardBaseMeshTemp;

	/// <summary>場に出たときの見た目 (通常と進化後)</summary>
	public MeshRenderer FieldNormalMeshTemp;
	public MeshRenderer FieldEvolMeshTemp;

	/// <summary>スキルのアイコン</summary>
	public Transform SkillIconTemp;

	/// <summary>場の攻撃力・体力</summary>
	public UILabel AtkLabelTemp;
	public UILabel LifeLabelTemp;

	/// <summary>通常のカードのラベル</summary>
	public UILabel NormalNameLabelTemp;
	public UILabel NormalCostLabelTemp;
	public UILabel NormalZeroCostLabelTemp;
	public UILabel NormalSignLabelTemp;
	public UILabel NormalSignedCostLabelTemp;
	public UILabel NormalAtkLabelTemp;
	public UILabel NormalLifeLabelTemp;

	/// <summary>枠のエフェクト</summary>
	public GameObject FrameEffectNormal;
	public GameObject FrameEffectEvolve;
	public GameObject FrameEffectHandCard;
	/// <summary>
	/// Starts as an empty array, so loops over it do nothing when the inspector assigns no
	/// renderers.
	/// </summary>
	public Renderer[] FrameEffectHandRenderer = new Renderer[0];
	public GameObject _spellBoostFrameEffect;

	/// <summary>
	/// 通常のカードの攻撃力・体力・名前のラベルの表示を切り替える (コストのラベルはビューが切り替える)
	/// </summary>
	public void SetNormalLabelEnable(bool isEnable)
	{
		// Attack, life and name are switched together; the cost labels are left for the caller to
		// handle.
		SetLabelEnable(NormalAtkLabelTemp, isEnable);
		SetLabelEnable(NormalLifeLabelTemp, isEnable);
		SetLabelEnable(NormalNameLabelTemp, isEnable);
	}

	/// <summary>
	/// Touches only the name, so attack and life stay as SetNormalLabelEnable last left them.
	/// </summary>
	public void ShowNameLabel()
	{
		SetLabelEnable(NormalNameLabelTemp, true);
	}

	public void HideNameLabel()
	{
		SetLabelEnable(NormalNameLabelTemp, false);
	}

	private static void SetLabelEnable(UILabel label, bool isEnable)
	{
		if (label != null)
		{
			label.enabled = isEnable;
		}
	}
}
