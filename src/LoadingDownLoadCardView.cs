/*
 * Runs a browsable card carousel with particle effects and text. It takes the card ids of one pack
 * from a bundled CSV, has the card factory build their visuals, then creates per-card text data
 * and one page indicator per card. Initialize must run first: its load callback creates the
 * accessor and indicators that Next, Prev and ChangeLoadCardInfo rely on. Next and Prev start a
 * coroutine that slides the card out, moves the accessor's shared index, swaps the shown card,
 * labels and effect colours, and slides the card back, setting IsAnimatingNow while it runs.
 * FadeOutLoading fades the card and stops and clears every loading effect.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;

public partial class LoadingDownLoadCardView : MonoBehaviour
{
	/// <summary>
	/// Captured at the start of each card change; the card slides out from this position and is set
	/// back to it at the end.
	/// </summary>
	private Vector3 _defaultPosCardSprite = Vector3.zero;

	private Quaternion _defaultRotCardSprite = Quaternion.identity;

	[SerializeField]
	private Transform CardObjectTransform;

	/// <summary>
	/// Indexes 0 to 4 are used: 0 is tinted and shown after loading, 1 is tinted and restarted per
	/// card, 2 is replayed on slide-out, and 3 and 4 are replayed on slide-in.
	/// </summary>
	[SerializeField]
	private ParticleSystem[] LoadingEffects;

	[SerializeField]
	private UIScrollView _cardDetailScrollView;

	[SerializeField]
	private UILabel _cardNameLabel;

	[SerializeField]
	private GameObject _followerDetailObjctRoot;

	[SerializeField]
	private GameObject _spellOrAmuletDetailObjctRoot;

	[SerializeField]
	private UILabel _followerNormalSkillLabel;

	[SerializeField]
	private UILabel _followerNormalAtkLabel;

	[SerializeField]
	private UILabel _followerNormalLifeLabel;

	[SerializeField]
	private UILabel _followerEvoSkillLabel;

	[SerializeField]
	private UILabel _followerEvoAtkLabel;

	[SerializeField]
	private UILabel _followerEvoLifeLabel;

	[SerializeField]
	private GameObject _followerEvoTopRootObj;

	[SerializeField]
	private UILabel _spellOrAmuletSkillLabel;

	[SerializeField]
	private UILabel _cardTypeLabel;

	[SerializeField]
	private ResourceDownloadCardFactory _cardFactory;

	[SerializeField]
	private UIPanel _cardPanel;

	[SerializeField]
	private TextLineCreater _normalTextLineCreater;

	[SerializeField]
	private TextLineCreater _evoTextLineCreater;

	[SerializeField]
	private TextLineCreater _spellOrAmuletSkillTextLineCreater;

	[SerializeField]
	private UIToggle indicatorBase;

	[SerializeField]
	private GameObject _blackPanel;

	private LoadSceneCardDataAccessor _cardDataAccessor;

	private List<int> _cardIdList;

	private List<CardListTemplate> _cardList;

	public const string FORMAT_CARD_NAME = "LoadCard_{0}";

	/// <summary>
	/// Applied to every loaded card template in OnFinishCardLoad.
	/// </summary>
	private static readonly Vector3 CARD_SCALE = new Vector3(0.022f, 0.017f, 1f);

	/// <summary>
	/// Holds one toggle per card, indexed by card index, with indicatorBase itself as entry 0.
	/// </summary>
	private List<UIToggle> _indicatorList = new List<UIToggle>();

	/// <summary>
	/// True from the start of ChangeCardAnm until it finishes; Next and Prev do not check it
	/// themselves.
	/// </summary>
	public bool IsAnimatingNow
	{
		get;
		private set;
	}

	/// <summary>
	/// Effects 0, 2, 3 and 4 are hidden before loading starts. The callback runs only after the
	/// factory finishes, so the accessor and indicators do not exist until then, and onReady is
	/// called last.
	/// </summary>
	public void Initialize(Action onReady)
	{
		ParticleSystem[] loadingEffects = LoadingEffects;
		loadingEffects[2].gameObject.SetActive(false);
		loadingEffects = LoadingEffects;
		loadingEffects[3].gameObject.SetActive(false);
		loadingEffects = LoadingEffects;
		loadingEffects[4].gameObject.SetActive(false);
		loadingEffects = LoadingEffects;
		loadingEffects[0].gameObject.SetActive(false);
		LoadCardResource(delegate
		{
			_blackPanel.SetActive(false);
			LoadingEffects[0].gameObject.SetActive(true);
			TweenAlpha.Begin(CardObjectTransform.gameObject, 0f, 1f);
			// The accessor is built from the same cached id list the factory loaded, so card data
			// indexes line up with _cardList indexes.
			_cardDataAccessor = new LoadSceneCardDataAccessor(GetCardIdList());
			ChangeLoadCardInfo(_cardDataAccessor.CurrentCardData, _cardDataAccessor.CurrentIndex);
			GameObject indicatorParent = indicatorBase.transform.parent.gameObject;
			_indicatorList.Add(indicatorBase);
			// Starts at 1 because indicatorBase serves as the first card's indicator; with 5
			// cards, 4 clones are added.
			for (int i = 1; i < _cardDataAccessor.CardNum; i++)
			{
				_indicatorList.Add(NGUITools.AddChild(indicatorParent, indicatorBase.gameObject).GetComponent<UIToggle>());
			}
			indicatorParent.GetComponent<UIGrid>().Reposition();
			UpdateIndicator(_cardDataAccessor.CurrentIndex);
			onReady.Call();
		});
	}

	/// <summary>
	/// Looks up the pack in RotationLatestCardPackId. If that pack is missing, an error is logged
	/// and the first dictionary entry is used instead; if the CSV yielded no packs, FirstOrDefault
	/// returns a default pair whose Value is null.
	/// </summary>
	private List<int> CreateCardIdList()
	{
		Dictionary<int, List<int>> cardIdListByPack = LoadCardIdList();
		if (cardIdListByPack.TryGetValue(Data.Load.data.RotationLatestCardPackId, out var cardIdList))
		{
			return cardIdList;
		}
		Debug.LogError($"カードパックID[{Data.Load.data.RotationLatestCardPackId}]が見つかりません");
		return cardIdListByPack.FirstOrDefault().Value;
	}

	/// <summary>
	/// In each row of the CSV/load_card resource, the first column is a pack id and the rest are
	/// card ids. Rows whose first column is not an integer are skipped, non-integer cells are
	/// dropped, and a repeated pack id replaces the earlier row. For example, the row
	/// "100,1001,,1002" gives pack 100 the list [1001, 1002].
	/// </summary>
	private Dictionary<int, List<int>> LoadCardIdList()
	{
		List<string[]> csvRows = Cute.Utility.ConvertCSV_Array((Resources.Load("CSV/load_card") as TextAsset).ToString(), true);
		Dictionary<int, List<int>> cardIdListByPack = new Dictionary<int, List<int>>();
		foreach (string[] row in csvRows)
		{
			if (!int.TryParse(row[0], out var packId))
			{
				continue;
			}
			List<int> cardIdList = new List<int>(csvRows.Count);
			for (int i = 1; i < row.Length; i++)
			{
				if (int.TryParse(row[i], out var cardId))
				{
					cardIdList.Add(cardId);
				}
			}
			cardIdListByPack[packId] = cardIdList;
		}
		return cardIdListByPack;
	}

	/// <summary>
	/// Caches on first use, so CanView, resource loading and the skill text all read the same list.
	/// </summary>
	private List<int> GetCardIdList()
	{
		if (_cardIdList == null)
		{
			_cardIdList = CreateCardIdList();
		}
		return _cardIdList;
	}

	public bool CanView()
	{
		return _cardFactory.CanView(GetCardIdList());
	}

	private void LoadCardResource(Action onFinish)
	{
		// _cardList is stored in OnFinishCardLoad before onFinish runs, so the Initialize callback
		// can index it.
		_cardFactory.Load(GetCardIdList(), _cardPanel.gameObject, delegate(List<CardListTemplate> cardList)
		{
			OnFinishCardLoad(cardList);
			onFinish();
		});
	}

	private void OnFinishCardLoad(List<CardListTemplate> cardList)
	{
		for (int i = 0; i < cardList.Count; i++)
		{
			CardListTemplate cardListTemplate = cardList[i];
			// Only the first card is visible after loading, which matches the accessor's starting
			// index of 0.
			cardListTemplate.gameObject.SetActive(i == 0);
			cardListTemplate.HideNum();
			cardListTemplate.transform.localScale = CARD_SCALE;
		}
		_cardList = cardList;
	}

	public void FadeOutLoading()
	{
		TweenAlpha.Begin(CardObjectTransform.gameObject, 1f, 0f);
		for (int i = 0; i < LoadingEffects.Length; i++)
		{
			LoadingEffects[i].Stop();
			LoadingEffects[i].Clear();
		}
	}

	public void Next()
	{
		StartCoroutine(ChangeCardAnm(isRight: true));
	}

	public void Prev()
	{
		StartCoroutine(ChangeCardAnm(isRight: false));
	}

	/// <summary>
	/// index picks which card template is shown. The clan colour is pushed into every particle
	/// system under effects 0 and 1, and Stop then Play restarts their emission with that start
	/// colour. The indicator update reads the accessor's CurrentIndex rather than index.
	/// </summary>
	private void ChangeLoadCardInfo(LoadSceneCardData cardData, int index)
	{
		foreach (CardListTemplate item in _cardList)
		{
			item.gameObject.SetActive(value: false);
		}
		_cardList[index].gameObject.SetActive(value: true);
		SetCardDetailLabels(cardData, index);
		ParticleSystem[] componentsInChildren = LoadingEffects[0].gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			ParticleSystem.MainModule main = particleSystem.main;
			main.startColor = cardData.CardEffectColor;
			particleSystem.Stop();
			particleSystem.Play();
		}
		componentsInChildren = LoadingEffects[1].gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem2 in componentsInChildren)
		{
			ParticleSystem.MainModule main2 = particleSystem2.main;
			main2.startColor = cardData.CardEffectColor;
			particleSystem2.Stop();
			particleSystem2.Play();
		}
		UpdateIndicator(_cardDataAccessor.CurrentIndex);
	}

	private void SetCardDetailLabels(LoadSceneCardData cardData, int index)
	{
		_cardNameLabel.text = cardData.CardName;
		_cardTypeLabel.text = GetCardTypeText(cardData);
		SetCardSkillText(cardData, index);
		// After the text changes, the scroll view is reset and its bounds are recalculated so the
		// scrollbars match the new content.
		_cardDetailScrollView.ResetPosition();
		_cardDetailScrollView.UpdateScrollbars(recalculateBounds: true);
	}

	/// <summary>
	/// Only amulets (FIELD) and spells get a type label; followers and any other type show an empty
	/// string.
	/// </summary>
	private string GetCardTypeText(LoadSceneCardData cardData)
	{
		switch (cardData.CardParam.CharType)
		{
		case CardBasePrm.CharaType.FIELD:
			return Data.SystemText.Get("Card_0046");
		case CardBasePrm.CharaType.SPELL:
			return Data.SystemText.Get("Card_0045");
		default:
			return string.Empty;
		}
	}

	private void SetCardSkillText(LoadSceneCardData cardData, int index)
	{
		// The card parameter is fetched again from the cached id list by index. For followers, the
		// text comes from the accessor's current card, which is the same card as cardData whenever
		// index is the current index.
		int cardId = GetCardIdList()[index];
		CardParameter cardParameterFromId = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(cardId);
		if (cardParameterFromId.CharType == CardBasePrm.CharaType.NORMAL)
		{
			_followerDetailObjctRoot.SetActive(value: true);
			_spellOrAmuletDetailObjctRoot.SetActive(value: false);
			// Appending an empty string converts the number to text.
			_followerNormalAtkLabel.text = cardParameterFromId.Atk + "";
			_followerNormalLifeLabel.text = cardParameterFromId.Life + "";
			_followerEvoAtkLabel.text = cardParameterFromId.EvoAtk + "";
			_followerEvoLifeLabel.text = cardParameterFromId.EvoLife + "";
			SetFollowerText(_cardDataAccessor.CurrentCardData, index);
		}
		else
		{
			_followerDetailObjctRoot.SetActive(value: false);
			_spellOrAmuletDetailObjctRoot.SetActive(value: true);
			SetViewCardText(cardData.CardNormalDesc, _spellOrAmuletSkillLabel, _spellOrAmuletSkillTextLineCreater);
		}
	}

	private void SetFollowerText(LoadSceneCardData cardData, int index)
	{
		if (_cardList != null)
		{
			SetViewCardText(cardData.CardNormalDesc, _followerNormalSkillLabel, _normalTextLineCreater);
			SetViewCardText(cardData.CardEvolDesc, _followerEvoSkillLabel, _evoTextLineCreater);
			// Places the evolved block below the normal skill label. This must run after
			// SetViewCardText, because ResizeHeight changes the label's height. For example, a
			// label at y -10 with height 60 gives -10 - 60 - 44 = -114.
			float evoTopY = _followerNormalSkillLabel.transform.localPosition.y - (float)_followerNormalSkillLabel.height - 44f;
			_followerEvoTopRootObj.transform.localPosition = new Vector3(_followerEvoTopRootObj.transform.localPosition.x, evoTopY);
		}
	}

	/// <summary>
	/// Switches the label to ResizeHeight, counts the lines the text wraps to at the label's width,
	/// shows that many ruled lines, and then sets the wrapped text.
	/// </summary>
	private void SetViewCardText(string cardText, UILabel textLabel, TextLineCreater lineCreater)
	{
		textLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		textLabel.ProcessText();
		int textLineCount = Global.GetTextLineCount(Global.GetConvertWrapText(textLabel, cardText));
		lineCreater.ShowLines(textLineCount, false);
		textLabel.SetWrapText(cardText);
	}

	private IEnumerator ChangeCardAnm(bool isRight)
	{
		IsAnimatingNow = true;
		// The outgoing card is captured before the index moves; both alpha tweens on its name
		// label use this same object.
		CardListTemplate currentCard = _cardList[_cardDataAccessor.CurrentIndex];
		if (!isRight)
		{
			_cardDataAccessor.UpdateIndexToPrev();
		}
		else
		{
			_cardDataAccessor.UpdateIndexToNext();
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
		TweenPosition tweenPosition = CardObjectTransform.GetComponent<TweenPosition>();
		TweenRotation tweenRotation = CardObjectTransform.GetComponent<TweenRotation>();
		// The pose is saved and the idle TweenPosition and TweenRotation are disabled so the
		// iTween moves do not fight them; both are re-enabled at the end.
		_defaultPosCardSprite = CardObjectTransform.transform.localPosition;
		_defaultRotCardSprite = CardObjectTransform.transform.localRotation;
		tweenPosition.enabled = false;
		tweenRotation.enabled = false;
		LoadingEffects[1].gameObject.SetActive(false);
		// Turning the effect off and then on again restarts it.
		LoadingEffects[2].gameObject.SetActive(false);
		LoadingEffects[2].gameObject.SetActive(true);
		TweenAlpha.Begin(CardObjectTransform.gameObject, 0.2f, 0f);
		TweenAlpha.Begin(currentCard._nameLabel.gameObject, 0.2f, 0f);
		// Next slides the card 50 units left and Prev slides it 50 units right, over 0.2 seconds
		// while it fades to 0.
		if (isRight)
		{
			iTween.MoveTo(CardObjectTransform.gameObject, iTween.Hash("position", _defaultPosCardSprite + Vector3.left * 50f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		}
		else
		{
			iTween.MoveTo(CardObjectTransform.gameObject, iTween.Hash("position", _defaultPosCardSprite + Vector3.right * 50f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		}
		yield return new WaitForSeconds(0.2f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DL_CARD_APPEAR, false);
		LoadingEffects[1].gameObject.SetActive(true);
		// The card content is swapped after the 0.2 second fade-out, while the card is invisible.
		ChangeLoadCardInfo(_cardDataAccessor.CurrentCardData, _cardDataAccessor.CurrentIndex);
		LoadingEffects[3].gameObject.SetActive(false);
		LoadingEffects[3].gameObject.SetActive(true);
		LoadingEffects[4].gameObject.SetActive(false);
		LoadingEffects[4].gameObject.SetActive(true);
		TweenAlpha.Begin(CardObjectTransform.gameObject, 0.2f, 1f);
		TweenAlpha.Begin(currentCard._nameLabel.gameObject, 0.2f, 1f);
		// The new card starts 20 units below and turned 90° on Y and 10° on Z, then eases back to
		// the saved pose over 0.2 seconds.
		CardObjectTransform.transform.localPosition = _defaultPosCardSprite + Vector3.down * 20f;
		CardObjectTransform.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 10f));
		iTween.MoveTo(CardObjectTransform.gameObject, iTween.Hash("position", _defaultPosCardSprite, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo(CardObjectTransform.gameObject, iTween.Hash("rotation", _defaultRotCardSprite.eulerAngles, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.2f);
		// Snaps the card to the exact saved position in case the tween stopped short of it.
		CardObjectTransform.transform.localPosition = _defaultPosCardSprite;
		tweenPosition.enabled = true;
		tweenRotation.enabled = true;
		IsAnimatingNow = false;
	}

	private void UpdateIndicator(int index)
	{
		// Indicators are updated only when there is more than one card; the toggle at index is set
		// to on.
		if (_indicatorList.Count > 1)
		{
			_indicatorList[index].value = true;
		}
	}
}
