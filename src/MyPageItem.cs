/*
 * Base behaviour for a my-page menu screen that shows a row of card panels. Initialize stores each
 * panel's default position on every call, and on the first call only it hands the panels' game
 * objects to the card animation. ShowMenu docks the chosen panel on the left, hides or fades the
 * other panels and slides the menu root in from the right. Later restore calls undo those fades.
 * The iTween helpers destroy the iTween already on an object before starting a new move. The
 * static SetMaintenanceVisible lazily builds a maintenance plate over a button.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;

public partial class MyPageItem : MonoBehaviour
{
	/// <summary>
	/// AppearAnimationFromRight starts an object this many local units to the right of its
	/// position, then eases it back over 0.3s after a 0.1s delay.
	/// </summary>
	protected const float APPEAR_ANIMATION_DISTANCE_X = 1000;
	protected const float APPEAR_ANIMATION_TIME = 0.3f;
	protected const float APPEAR_ANIMATION_DELAY = 0.1f;
	protected const float TWEEN_MOVE_TIME = 0.3f;
	protected const float TWEEN_DELAY_TIME = 0.1f;
	/// <summary>
	/// Local x to which the selected panel is tweened when its menu opens.
	/// </summary>
	private const float CARD_PANEL_LEFT_X = -328;
	[SerializeField] private MyPageCardPanelAnimation _cardMove;
	[SerializeField] private MyPageCardPanel[] _cardPanelList;
	private MyPageMenu _parent;

	public MyPageCardPanel[] CardPanelList => _cardPanelList;

	public void SetCardPanelList(MyPageCardPanel[] myPageCardPanels) => _cardPanelList = myPageCardPanels;

	/// <summary>
	/// False when no card animation is assigned.
	/// </summary>
	protected bool IsCardMoving => _cardMove != null && _cardMove.IsCardMoving;

	public TopBar TopBar => _parent.TopBar;

	protected MyPageCardPanelAnimation CardAnimation => _cardMove;
	protected MyPageMenu Parent => _parent;

	public bool IsEnableFooterCurrentMenu { get; set; }

	/// <summary>
	/// Makes AttachAtlas run its attach only once per instance.
	/// </summary>
	private bool _isAttachAtlasEnd;

    public virtual void Initialize(MyPageMenu parent)
	{
		_parent = parent;
		SaveCardPanelDefaultPosition();
		if (!cardAnimationInitialized)
        {
			cardAnimationInitialized = true;
			if (_cardMove != null)
			{
				var gameObjects = new GameObject[_cardPanelList.Length];
				for (int i = 0; i < _cardPanelList.Length; i++)
				{
					gameObjects[i] = _cardPanelList[i].gameObject;
				}
				
				_cardMove.SetCardPanelList(gameObjects);
			}
		}
	}

	public virtual void Show(bool skipCardAnimation = false)
	{
		gameObject.SetActive(true);
		IsEnableFooterCurrentMenu = false;
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnClose()
	{
	}
    /// <summary>
    /// Set on the first Initialize, so later calls re-save positions but do not pass the panel list
    /// to the animation again.
    /// </summary>
    private bool cardAnimationInitialized;

	public void AttachAtlas()
	{
		if (_isAttachAtlasEnd)
		{
			return;
		}

		_isAttachAtlasEnd = true;
		UIManager.GetInstance().AttachAtlas(gameObject, true);
	}

	protected void StartCardPanelAppearAnimation()
	{
		if (_cardMove != null)
		{
			_cardMove.StartCardPanelAnimation(false);
		}
	}

	protected void SaveCardPanelDefaultPosition()
	{
		// With no panels, no default positions are sent to the animation.
		int panelCount = _cardPanelList.Length;
		if (panelCount > 0)
		{
			Vector3[] defaultPositions = new Vector3[panelCount];
			for (int i = 0; i < panelCount; i++)
			{
				// Positions are collected in panel order, so entry i belongs to panel i.
				defaultPositions[i] = _cardPanelList[i].SavePosition();
			}
			CardAnimation.UpdateCardPanelDefaultPosition(defaultPositions);
		}
	}

	protected void RestoreCardPanelPosition()
	{
		if (_cardPanelList != null)
		{
			for (int i = 0; i < _cardPanelList.Length; i++)
			{
				if (_cardPanelList[i] != null)
				{
					_cardPanelList[i].RestoreSavedPosition();
					_cardPanelList[i].gameObject.SetActive(true);
					// The effect is turned off and then on again, giving it a full off/on cycle
					// after FadeOutCardPanel switched it off.
					_cardPanelList[i].EffectActive = false;
					_cardPanelList[i].EffectActive = true;
					_cardPanelList[i].CheckMaintenanceType();
					var tweenAlpha = _cardPanelList[i].GetComponent<UITweenAlpha>();
					// Removes the alpha tween that a fade-out added, so the restored panel does
					// not keep it.
					if (tweenAlpha != null) Destroy(tweenAlpha);
				}
			}
		}
	}

	public virtual void OnMyPageInfoReceive()
	{
		if (_cardPanelList != null)
		{
			for (int i = 0; i < _cardPanelList.Length; i++)
			{
				if (_cardPanelList[i] != null)
				{
					_cardPanelList[i].CheckMaintenanceType();
				}
			}
		}
	}

	protected void RemoveITween(GameObject obj)
	{
		// Only the first iTween that GetComponent finds is destroyed.
		iTween tween = obj.GetComponent<iTween>();
		if (tween != null)
		{
		    Destroy(tween);
		}
	}

	protected void TweenMoveTo(GameObject obj, float x)
	{
		RemoveITween(obj);
		// Moves only local x. For example, x = -328 moves the object there after 0.1s, taking 0.3s
		// with an ease-out curve.
		iTween.MoveTo(obj, iTween.Hash("x", x, "time", TWEEN_MOVE_TIME, "delay", TWEEN_DELAY_TIME,
		"islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	protected void TweenMoveTo(GameObject obj, float x, float y)
	{
		RemoveITween(obj);
		iTween.MoveTo(obj, iTween.Hash("x", x, "y", y, "time", TWEEN_MOVE_TIME, "delay", TWEEN_DELAY_TIME,
		"islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	protected void MoveCardPanelLeftPosition(GameObject moveObj)
	{
		// Stops the card animation first, so it does not move the panel while this tween runs.
		CardAnimation.StopMove();
		TweenMoveTo(moveObj, CARD_PANEL_LEFT_X);
	}

	public void AppearAnimationFromRight(GameObject obj)
	{
		RemoveITween(obj);
		obj.gameObject.SetActive(true);
		// MoveFrom places the object at the start value and tweens it back. For example, a local x
		// of 0 starts at 1000 and returns to 0.
		iTween.MoveFrom(obj, iTween.Hash("x", obj.transform.localPosition.x + APPEAR_ANIMATION_DISTANCE_X,
			"time", APPEAR_ANIMATION_TIME, "delay", APPEAR_ANIMATION_DELAY, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	protected void FadeOutCardPanel(MyPageCardPanel panel, System.Action onFinish)
	{
		panel.EffectActive = false;
		// AddMissingComponent reuses an alpha tween that is already on the panel instead of adding
		// a second one.
		FadeOutObject(panel.gameObject.AddMissingComponent<UITweenAlpha>(), () => onFinish.Call());
	}

	protected void FadeOutCardPanelAndNonActive(MyPageCardPanel panel)
	{
		FadeOutCardPanel(panel, () => { panel.gameObject.SetActive(false); });
	}

	protected static void FadeOutObject(UITweenAlpha tweenAlpha, System.Action onFinish = null)
	{
		tweenAlpha.End();
		FadeUtility.FadeOutObject(tweenAlpha, onFinish);
	}


	protected static void FadeInObject(UITweenAlpha tweenAlpha, System.Action onFinish = null)
	{
		tweenAlpha.End();
		FadeUtility.FadeInObject(tweenAlpha, onFinish);
	}

	protected void ResetAlphaAndRemoveTween(UISprite spriteObj)
	{
		UITweenAlpha tween = spriteObj.GetComponent<UITweenAlpha>();
		if (tween != null)
		{
			Destroy(tween);
		}
		// Alpha is forced to 1 after the tween is removed, so the sprite does not stay partly
		// faded.
		spriteObj.alpha = 1;
	}

	/// <summary>
	/// メンテナンスプレートの表示設定
	/// </summary>
	/// <param name="isMaintenance">表示するかどうか</param>
	/// <param name="button">メンテナンスプレートが被さるボタン</param>
	/// <param name="currentPlate">すでにメンテナンスプレートがあればその参照</param>
	/// <param name="buttonLabelDepth">ボタンのラベルのDepth</param>
	/// <returns>メンテナンスプレートがまだ無ければ生成してその参照</returns>
	public static CardPanelMaintenancePlate SetMaintenanceVisible(bool isMaintenance, UIButton button,
		CardPanelMaintenancePlate currentPlate, int buttonLabelDepth)
	{
		// The plate is created only when none is passed in. Callers must keep the returned
		// reference, or each call would add another plate. When there is no maintenance and no
		// plate was given, the result is null.
		if (isMaintenance)
		{
			if (currentPlate == null)
			{
				var plateObj = GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Menu/CardPanelMaintenancePlate");
				var plate = NGUITools.AddChild(button.gameObject, plateObj);
				currentPlate = plate.GetComponent<CardPanelMaintenancePlate>();
				// One above the button label's depth, so the plate draws over the label.
				currentPlate.SetDepth(buttonLabelDepth + 1);
			}

			currentPlate.gameObject.SetActive(true);
			UIManager.SetObjectToGrey(button.gameObject);
			// The plate is a child of the button, so it is un-greyed after the button is greyed to
			// keep its normal colour.
			UIManager.SetObjectToGrey(currentPlate.gameObject, false);
			button.isEnabled = false;
		}
		else
		{
			if (currentPlate != null)
			{
				currentPlate.gameObject.SetActive(false);
			}

			UIManager.SetObjectToGrey(button.gameObject, false);
			button.isEnabled = true;
		}

		return currentPlate;
	}

	protected void SaveDefaultPosition(GameObject obj)
	{
		if (obj != null)
		{
			// Keyed by instance ID, so saving the same object again replaces its earlier position.
			_defaultPosition[obj.GetInstanceID()] = obj.transform.localPosition;
		}
	}

	protected void RestoreDefaultPosition(GameObject obj)
	{
		// Objects that were never saved keep their current position.
		if (_defaultPosition.ContainsKey(obj.GetInstanceID()))
		{
			obj.transform.localPosition = _defaultPosition[obj.GetInstanceID()];
		}
	}
	private readonly Dictionary<int, Vector3> _defaultPosition = new Dictionary<int, Vector3>();

	protected void ShowMenu(MyPageCardPanel selectedPanel, GameObject menuRoot, bool isAnimate)
	{
		// The index is used to skip the selected panel in the loop below, so it must match the
		// panel's slot in CardPanelList.
		int index = selectedPanel.Index;
		// The saved position is restored first, so the tween to the left starts from the panel's
		// default spot.
		selectedPanel.RestoreSavedPosition();
		MoveCardPanelLeftPosition(selectedPanel.gameObject);

		if (isAnimate)
		{
			CardAnimation.OnClicked(index, true);
		}

		// 他のカードを非表示
		for (int i = 0; i < CardPanelList.Length; ++i)
		{
			if (i != index)
			{
				MyPageCardPanel panel = CardPanelList[i];

				// Panels that are already inactive are left alone.
				if (panel.gameObject.activeSelf)
				{
					if (isAnimate)
					{
						FadeOutCardPanelAndNonActive(panel);
					}
					else
					{
						panel.gameObject.SetActive(false);
					}
				}
			}
		}
		menuRoot.SetActive(true);
		// The root is reset to its saved position before the slide-in, so the move starts 1000
		// units to the right of that default and not of where an earlier tween left it.
		RestoreDefaultPosition(menuRoot);
		AppearAnimationFromRight(menuRoot);
	}
}
