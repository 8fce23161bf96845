using UnityEngine;
using Cute;

/// <summary>
/// Combination cards info UI.
/// </summary>
public class TwoPickCardSelectView : MonoBehaviour
{
	//! Root gameObject of two pick card info UI.
	public GameObject BaseObj;
	//! Selected combination class info.
	public NguiObjs ClassObj;
	//! Current deck button info.
	public NguiObjs DeckBtnObj;
	//! All combination info objects info.
	public NguiObjs[] SelectBtnObjs;
	//! All combination card base parent GameObjects.
	public GameObject[] CardContainer;
	//! Title's UIPanel.
	public UIPanel TitlePanel;

	/// <summary>
	/// Deck info block shown beside the card lists, with the cost curve drawn by CostCurveClass.
	/// </summary>
	public NguiObjs DeckInfoObjs;
	public CostCurveUI CostCurveClass;
	/// <summary>
	/// Tween targets for the cards; fill one per entry in CardContainer if code indexes them
	/// together.
	/// </summary>
	public GameObject[] CardTweenTarget;
	public UILabel DeckTypeNameLabel;
}
