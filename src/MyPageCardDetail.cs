using UnityEngine;

/// <summary>
/// Shows a tiltable card on My Page and a detail window for it. Start creates the detail window and
/// wires the touch listeners. A click toggles the window, and the My Page banner is hidden whenever
/// the window is shown. Dragging tilts the card toward the pointer. Releasing it starts a 0.5
/// second tween back to flat, and Update snaps the card to exactly zero once the tween is nearly
/// done.
/// </summary>
public class MyPageCardDetail : MonoBehaviour
{
	private const float POSITION_Y = -88f;

	private const float CARD_ROTATION = 100f;

	private const float CARD_ROTATION_MIN_X = -65f;

	private const float CARD_ROTATION_MAX_X = 35f;

	private const float CARD_ROTATION_MIN_Y = -50f;

	private const float CARD_ROTATION_MAX_Y = 50f;

	[SerializeField]
	private GameObject prefabCardDetailWindow;

	[SerializeField]
	private GameObject m_CardObj;

	[SerializeField]
	private UIEventListener m_TouchEventListener;

	[SerializeField]
	private UIEventListener _touchColliderBG;

	private bool m_IsDrag;

	/// <summary>
	/// The card's centre in viewport coordinates, captured at drag start and used as the reference
	/// point for the tilt.
	/// </summary>
	private Vector3 m_CardViewPortPoint = Vector3.zero;

	public MyPageMenu MyPageMenuClass;

	private int _cardId;

	public SimpleCardDetail CardDetailWindow { get; private set; }

	public bool IsCardObjRotateTween { get; private set; }

	private void Start()
	{
		CardDetailWindow = NGUITools.AddChild(base.gameObject, prefabCardDetailWindow).GetComponent<SimpleCardDetail>();
		CardDetailWindow.SetLocalOffset(Vector3.up * POSITION_Y);
		CardDetailWindow.ActiveCraftPanel(active: false);
		CardDetailWindow.ActiveCloseCollider(active: false);
		SetTouchEvent();
	}

	private void Update()
	{
		// Near the end of the tween the Euler angles are close to zero, so the card is snapped
		// flat and the tween stopped. This flag ensures it happens only once per release.
		if (IsCardObjRotateTween && m_CardObj.transform.localEulerAngles.magnitude < 3f)
		{
			ResetAngleCardObj();
			IsCardObjRotateTween = false;
		}
	}

	/// <summary>
	/// Only stores the id while the window is hidden. The next click then opens the window with it.
	/// </summary>
	public void UpdateCardData(int cardId)
	{
		_cardId = cardId;
		if (CardDetailWindow != null && CardDetailWindow.IsVisible)
		{
			CardDetailWindow.ChangeDetail(_cardId, Wizard.CardMaster.CardMasterId.Default);
		}
	}

	public void ResetAngleCardObj()
	{
		iTween.Stop(m_CardObj);
		m_CardObj.transform.localEulerAngles = Vector3.zero;
	}

	private void SetTouchEvent()
	{
		_touchColliderBG.onClick += OnClickBG;
		m_TouchEventListener.onClick += OnClick;
		m_TouchEventListener.onDrag += OnDrag;
		m_TouchEventListener.onDragStart += OnDragStart;
		m_TouchEventListener.onDragEnd += OnDragEnd;
	}

	private void OnClickBG(GameObject gameObj)
	{
		if (CardDetailWindow.IsVisible)
		{
			CardDetailWindow.HideDetail();
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO_CANCEL, isLoop: false);
			MyPageMenuClass.ShowBanner();
		}
	}

	private void OnClick(GameObject gameObj)
	{
		if (CardDetailWindow.IsVisible)
		{
			CardDetailWindow.HideDetail();
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO_CANCEL, isLoop: false);
			MyPageMenuClass.ShowBanner();
		}
		else
		{
			CardDetailWindow.ChangeDetail(_cardId, Wizard.CardMaster.CardMasterId.Default);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO_SMALL, isLoop: false);
			MyPageMenuClass.HideBanner();
		}
	}

	private void OnDrag(GameObject g, Vector2 delta)
	{
		if (m_IsDrag)
		{
			// The offset runs from the pointer to the card centre, so moving the pointer right
			// makes x negative.
			Vector3 dragOffset = m_CardViewPortPoint - UICamera.currentCamera.ScreenToViewportPoint((Vector3)UICamera.lastEventPosition);
			// Swaps the axes so vertical movement tilts around X and horizontal movement around Y.
			// Moving the pointer 0.2 viewport right gives dragOffset.x = -0.2, which is a Y
			// rotation of -20.
			Vector3 tilt = new Vector3(0f - dragOffset.y, dragOffset.x, 0f) * CARD_ROTATION;
			// The limits are asymmetric on X. Moving the pointer up by 0.5 would give a tilt of
			// 50, which is clamped to 35.
			tilt = new Vector3(Mathf.Clamp(tilt.x, CARD_ROTATION_MIN_X, CARD_ROTATION_MAX_X), Mathf.Clamp(tilt.y, CARD_ROTATION_MIN_Y, CARD_ROTATION_MAX_Y), 0f);
			m_CardObj.transform.localEulerAngles = tilt;
		}
	}

	private void OnDragStart(GameObject gameObj)
	{
		iTween tween = m_CardObj.GetComponent<iTween>();
		if (null != tween)
		{
			// Pauses any running return tween so it does not fight the manual tilt.
			tween.enabled = false;
		}
		m_CardViewPortPoint = UICamera.currentCamera.WorldToViewportPoint(m_CardObj.transform.position);
		m_IsDrag = true;
	}

	private void OnDragEnd(GameObject gameObj)
	{
		iTween tween = m_CardObj.GetComponent<iTween>();
		if (null != tween)
		{
			// Re-enables the tween paused at drag start before the new rotate-to-zero tween
			// begins.
			tween.enabled = true;
		}
		IsCardObjRotateTween = true;
		iTween.RotateTo(m_CardObj, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", 0.5f));
		m_IsDrag = false;
	}

	private void OnApplicationPause(bool paused)
	{
		// Resuming the app snaps the card flat, discarding any tilt or tween left from before the
		// pause.
		if (!paused)
		{
			ResetAngleCardObj();
		}
	}
}
