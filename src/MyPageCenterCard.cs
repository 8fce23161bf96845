/*
 * Drives the my-page card display: a ring of card objects loaded from the last-battle deck, and in
 * front of it one detail copy per card kind (follower, spell, amulet) that mirrors whichever ring
 * card the menu has selected. Update steps a four-stage state machine. It picks a deck once setup
 * and deck data are ready, arranges the ring once those cards are created, requests one card of
 * each kind, and finally starts DetailInit to clone them into the detail slot. UpdateSelectCard
 * and settingCard then refresh labels, visibility and materials as the selection moves, and
 * ChangeEvoDisplay flips the follower between its normal and evolved face. CardAllDelete releases
 * the objects and assets, and ReloadCardCircle rewinds the state machine so the whole sequence
 * runs again.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;

public class MyPageCenterCard : MonoBehaviour
{

	/// <summary>
	/// Parent of the ring cards; InstantiateCards places each card around it and turns it to face
	/// it.
	/// </summary>
	public GameObject CardOyaObj;
	public GameObject CardDetailOya;
	/// <summary>
	/// Exposed so other code can reach the detail panel that settingCard fills through
	/// UpdateCardData.
	/// </summary>
	public MyPageCardDetail CardDetail { get { return m_CardDetail; } }
	/// <summary>
	/// True from CREATE_WAIT (2) onward, that is, once the ring cards have been created and
	/// initCard has laid them out; DetailInit waits on it before cloning detail cards.
	/// </summary>
	public bool CardLoadFinish { get { return _cardViewState >= CARD_VIEW_STATE_CREATE_WAIT; } }

	[SerializeField]
	GameObject CardDetailTweenObj;

	[SerializeField]
	MyPageCardDetail m_CardDetail;
	/// <summary>
	/// Ring card entries handed over by UIManager in initCard; settingCard, SetCardTransform and
	/// isEvo index into it with the menu's selection index.
	/// </summary>
	List<UIBase_CardManager.CardObjData> _cardList;

	#region card GameObject
	/// <summary>
	/// Detail copies; each stays null until DetailInit finds a card of that kind, and settingCard
	/// shows at most one of the three at a time.
	/// </summary>
	GameObject _followerCardObj;    //場に出すカード(フォロワー)
	GameObject _spellCardObj;       //場に出すカード(呪文)
	GameObject _amuletCardObj;      //場に出すカード(アミュレット)

	/// <summary>
	/// Cached transforms of the detail copies, used for child lookups and for reading their
	/// LODGroup in settingCard.
	/// </summary>
	Transform _followerTransform;   //場に出すカード(フォロワー)
	Transform _spellCardTransform;  //場に出すカード(呪文)
	Transform _amuletCardTransform; //場に出すカード(アミュレット)
	#endregion

	#region follower label
	/// <summary>
	/// Labels inside the follower detail copy, found by path in CardInitFollower; settingCard and
	/// ChangeEvoDisplay write the normal or evolved values into them.
	/// </summary>
	UILabel _followerCostLabel;
	UILabel _followerLifeLabel;
	UILabel _followerAtkLabel;
	UILabel _followerNameLabel;
	#endregion

	#region spell label
	UILabel _spellNameLabel;
	UILabel _spellCostLabel;
	#endregion

	#region amulet label
	UILabel _amuletNameLabel;
	UILabel _amuletCostLabel;
	#endregion

	#region RotationOnlyIcon
	/// <summary>
	/// Icon objects returned by CardBaseInit; settingCard switches each on only when the shown
	/// card's parameter reports IsResurgentCard.
	/// </summary>
	GameObject _followerRotationOnlyIcon;  //進化アイコン用
	GameObject _spellRotationOnlyIcon;     //進化アイコン用
	GameObject _amuletRotationOnlyIcon;    //進化アイコン用
	#endregion

	/// <summary>
	/// 進化前後判定
	/// </summary>
	bool _isAfterEvo = false;

	/// <summary>
	/// Stages walked by Update in order: choose and load the deck, wait for those cards then
	/// arrange them and request detail cards, wait for those then start DetailInit, and finish.
	/// </summary>
	const int CARD_VIEW_STATE_FIRST = 0;
	const int CARD_VIEW_STATE_LOAD_WAIT = 1;
	const int CARD_VIEW_STATE_CREATE_WAIT = 2;
	const int CARD_VIEW_STATE_FINISH = 3;

	/// <summary>
	/// Asset paths of the loaded ring cards, taken over from ResourcesManager in DetailInit so that
	/// CardAllDelete can release them as one group.
	/// </summary>
	List<string> _cardListAssetPath = new List<string>();

	readonly string CIRCLE_VIEW_LAYER_NAME = "MyPageCardList";

	/// <summary>
	/// MAX stands for no kind chosen yet; DetailInit and settingCard overwrite it with the kind of
	/// the card they handle.
	/// </summary>
	CardBasePrm.CharaType _currentCardType = CardBasePrm.CharaType.MAX;

	/// <summary>
	/// マイページのメニューカード移動管理スクリプト
	/// </summary> 
	[SerializeField] private MyPageCharaMenu cardMoveManager;

	#region カード少し後方に引いたり前に出したり用
	[SerializeField] GameObject CameraCard;

	/// <summary>
	/// Camera card's local position as first seen; MoveInCameraCard always tweens back to this
	/// value.
	/// </summary>
	Vector3 _cameraCardPos;
	bool _cameraPositionInitializeEnd;
	#endregion

	/// <summary>
	/// Ring cards scale between these two sizes in SetCardTransform; only x and y grow, while z
	/// stays 64.
	/// </summary>
	readonly Vector3 CARD_SCALE_NORMAL = new Vector3(80f, 80f, 64f);
	readonly Vector3 CARD_SCALE_BIG = new Vector3(100f, 100f, 64f);

	#region 定数
	// カード回転アニメーションの開始角度.
	const float CARD_ROTATION_ANIM_ANGLE_Y = 90f;
	// カード回転アニメーションの時間.
	const float CARD_ROTATION_ANIM_TIME = 1.5f;

	// 背景画像、入場エフェクトBGMの遅延時間.
	const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;
	#endregion

	/// <summary>
	/// Current stage of the Update state machine; ReloadCardCircle is the only method that moves it
	/// back to FIRST.
	/// </summary>
	int _cardViewState = CARD_VIEW_STATE_FIRST;

	/// <summary>
	/// デフォルトのカードの表示レイヤー
	/// </summary>
	int _circleCardLayer = 0;

	/// <summary>
	/// Ids of at most one spell, one follower and one amulet, in the order they appear in the ring;
	/// it sizes GetDetailCardCount.
	/// </summary>
	IList<int> _circleViewCardList = new List<int>();

	/// <summary>
	/// 前回選択していたカードのインデックス
	/// </summary>
	int _oldIndex;

	/// <summary>
	/// 前回中央に表示していたカードID
	/// </summary>
	int _previousCenterCardId = -1;

	/// <summary>
	/// デッキ情報
	/// </summary>
	DeckGroupListData _deckGroupListData;

	void Awake()
	{
		// Resolved here so the value is ready before Update issues its first load request.
		_circleCardLayer = LayerMask.NameToLayer(CIRCLE_VIEW_LAYER_NAME);
	}

	/// <summary>
	/// 0 after initCard and 1 once InstantiateCards has laid out the ring; UpdateSelectCard acts
	/// only when it is 1.
	/// </summary>
	int _scene = -1;

	// Use this for initialization
	void Start()
	{
		// Sets the detail holder's local y to 800 at startup while keeping x and z.
		Vector3 tmp_pos = CardDetailTweenObj.transform.localPosition;
		tmp_pos.y = 800.0f;
		CardDetailTweenObj.transform.localPosition = tmp_pos;

		// Called here and again from MoveInCameraCard; the guard inside keeps whichever call comes
		// first.
		SaveCameraFirstPosition();
	}

	/// <summary>
	/// カメラの初期位置を保存するための関数
	/// </summary>
	private void SaveCameraFirstPosition()
	{
		// Only the first call records the position, so a camera that is mid-tween can never
		// overwrite the resting point.
		if (!_cameraPositionInitializeEnd)
		{
			_cameraCardPos = CameraCard.transform.localPosition;
			_cameraPositionInitializeEnd = true;
		}
	}

	/// <summary>
	/// カード初期化
	/// </summary>
	private void initCard()
	{
		// カード削除
		if (_cardList != null)
		{
			// Frees the old ring objects and their asset group before the new list replaces them.
			CardAllDelete();
		}

		// 呪文,フォロワー取得
		_cardList = UIManager.GetInstance().getCardListObjs();
		// A fresh ring always starts out showing the normal, unevolved follower values.
		_isAfterEvo = false;		//進化状態

		//旧カード初期化
		if (_followerCardObj != null)
		{
			// CardAllDelete has already nulled the follower and spell fields when the old list
			// existed, so on that path only an amulet copy can still be destroyed here.
			Destroy(_followerCardObj.gameObject);
		}
		if (_spellCardObj != null)
		{
			Destroy(_spellCardObj.gameObject);
		}
		if (_amuletCardObj != null)
		{
			Destroy(_amuletCardObj.gameObject);
		}

		// 選択初期化
		_scene = 0;
		// カードIDの再設定
		_previousCenterCardId = -1;
		//カード生成
		InstantiateCards();
	}

	/// <summary>
	/// 切り絵カード生成
	/// </summary>
	private void InstantiateCards()
	{
		// ナナメ後ろ配置
		for (int i = 0; i < _cardList.Count; i++)
		{
			// Places every ring card evenly on a circle of radius 2650 around CardOyaObj, starting
			// at -90 degrees, and disables its colliders.
			GameObject cardObj = _cardList[i].CardObj;

			foreach (BoxCollider box in cardObj.GetComponentsInChildren<BoxCollider>())
			{
				box.enabled = false;
			}

			cardObj.transform.parent = CardOyaObj.transform;
			cardObj.transform.localPosition = new Vector3(0, 0, 0);
			// The step uses integer division: with 3 cards it is 120, giving angles -90, 30 and
			// 150; with 7 cards it is 51, so the spacing is 51 degrees. The loop never runs on an
			// empty list, so the division is never by zero.
			cardObj.transform.localPosition = MoveAngle(cardObj.transform.localPosition, ((i * (360 / _cardList.Count)) + -90), 2650);
			// Each card is turned to face the centre after it is positioned.
			cardObj.transform.LookAt(CardOyaObj.transform);
			cardObj.SetActive(true);
		}

		// Applies the depth-based scale and height once, right after layout; _scene then becomes 1
		// and enables UpdateSelectCard.
		SetCardTransform();
		++_scene;
	}

	/// <summary>
	/// カード詳細表示初期化処理
	/// </summary>
	/// <param name="cardIndex"></param>
	/// <returns></returns>
	private IEnumerator DetailInit(int cardIndex = 0)
	{
		// Waits across frames for three things in turn: the detail card list, the ring load, and
		// the menu instance.
		while (UIManager.GetInstance().getSelectCardListObjs() == null)
		{
			yield return null;
		}

		while (!CardLoadFinish)
		{
			yield return null;
		}

		// マイページメニューカードが初期化し終わるまで必ず待つ
		while (MyPageMenu.Instance == null)
		{
			yield return null;
		}

		// UIManagerのカード一覧
		var detailCards = UIManager.GetInstance().getSelectCardListObjs();

		// マイページトップ画面が呼び出された場合は、CardLoadMainから送られてきたアセットパスのリストから、切り絵カードの読み込んだアセットパスのリストを作っているから
		// 差し込みする
		_cardListAssetPath.AddRange(Toolbox.ResourcesManager.CardListAssetPathList);
		// The shared list is cleared once its paths have been taken over, so a later page load
		// does not add them a second time.
		Toolbox.ResourcesManager.CardListAssetPathList.Clear();

		// カードで使っているアセット
		UnityEngine.Material BaseTexture = UIManager.GetInstance().getUIBase_CardManager().GetUIBaseSleeveTexture();

		// Clones only the first card of each kind and stops early once all three detail copies
		// exist; kinds missing from the list leave their copy null.
		var len = detailCards.Count;
		for (int i = 0; i < len; i++)
		{
			// カードの種類を変数にいれる
			_currentCardType = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(detailCards[i].ids).CharType;

			if (_amuletCardObj == null)
			{
				// FIELD and CHANT_FIELD both use the amulet detail copy.
				if (_currentCardType == CardBasePrm.CharaType.FIELD || _currentCardType == CardBasePrm.CharaType.CHANT_FIELD)
				{
					CardInitAmulet(i, detailCards, BaseTexture);
				}
			}

			if (_spellCardObj == null)
			{
				if (_currentCardType == CardBasePrm.CharaType.SPELL)
				{
					CardInitSpell(i, detailCards, BaseTexture);
				}
			}
			if (_followerCardObj == null)
			{
				if (_currentCardType == CardBasePrm.CharaType.NORMAL)
				{
					CardInitFollower(i, detailCards, BaseTexture);
				}
			}

			if (_followerCardObj != null && _spellCardObj != null && _amuletCardObj != null)
			{
				break;
			}
		}

		// 切り絵カードの削除
		for (int i = 0; i < detailCards.Count; i++)
		{
			// The source objects go away once cloned; the list entries are nulled but the list
			// itself stays.
			Destroy(detailCards[i].CardObj);
			detailCards[i] = null;
		}

		// カードの情報を再設定
		settingCard(cardIndex, false);
	}

	/// <summary>
	/// カード情報初期化
	/// </summary>
	/// <param name="card"></param>
	/// <returns></returns>
	private GameObject CardBaseInit(Transform card)
	{
		// Resets the clone's position, rotation and scale, and its CardBase child, so that it
		// lines up with the detail holder whatever the source card's pose was.
		card.transform.localPosition = new Vector3(0, 0, 0);
		card.transform.localScale = new Vector3(510, 510, 200);  //マイページの大きさをデフォルトの大きさにします
		card.transform.localEulerAngles = Vector3.zero;
		Transform cardBaseObj = card.Find("CardBase");
		cardBaseObj.localPosition = Global.CARD_BASE_POS;
		cardBaseObj.localRotation = Quaternion.Euler(Global.CARD_BASE_ROT);
		cardBaseObj.localScale = new Vector3(1f, 1f, 1f);

		//進化アイコン取ってくるだけ
		GameObject IconOBJ;
		// Reuses an existing RotationOnlyIcon child when present; otherwise it adds one from the
		// Resources prefab, so the caller always gets an icon object back.
		Transform IconOBJ_tr = card.Find("RotationOnlyIcon");
		if (IconOBJ_tr != null)
		{
			//子供から取ってきます。
			IconOBJ = IconOBJ_tr.gameObject;
		}
		else
		{
			//prefabから取ってきます。
			GameObject IconOBJ_pre = Resources.Load("Prefab/CardDeco/RotationOnlyIcon") as GameObject;
			IconOBJ = NGUITools.AddChild(card.gameObject, IconOBJ_pre);
		}

		return IconOBJ;
	}

	/// <summary>
	/// アミュレットカード情報初期化
	/// </summary>
	/// <param name="i"></param>
	/// <param name="detailCards"></param>
	/// <param name="BaseTexture"></param>
	private void CardInitAmulet(int i, List<UIBase_CardManager.CardObjData> detailCards, Material BaseTexture)
	{
		//アミュレットカード初期化
		GameObject AmuletCardObj = null;
		GameObject SpecularObj = null;
		Material SpecularMat = null;
		ResourcesManager ResLoad = Toolbox.ResourcesManager;
		Texture T0 = null;
		Texture T1 = null;
		// NGUITools.AddChild instantiates a copy of the source card under the detail holder; the
		// copy outlives the source, which DetailInit destroys afterwards.
		_amuletCardObj = NGUITools.AddChild(CardDetailTweenObj, detailCards[i].CardObj);
		AmuletCardObj = _amuletCardObj;
		AmuletCardObj.gameObject.SetActive(true);
		AmuletCardObj.name = "AmmuletCard";
		AmuletCardObj.GetComponent<CardListTemplate>().HideLabels();   // It shows the front card on its Cost/Name labels, not the copied card's.
		_amuletCardTransform = AmuletCardObj.transform;
		// The detail copy's own cost and name labels are looked up by path and switched on, after
		// HideLabels on the copy.
		_amuletCostLabel = _amuletCardTransform.Find("Cost(Clone)/CostLabel").GetComponent<UILabel>();              //子供から持ってくる
		_amuletCardTransform.Find("Cost(Clone)").gameObject.SetActive(true);
		_amuletNameLabel = _amuletCardTransform.Find("Name(Clone)/NameLabel").GetComponent<UILabel>();              //子供から持ってくる
		_amuletCardTransform.Find("Name(Clone)").gameObject.SetActive(true);

		// ベースカードの文章色
		MeshRenderer AmuletBase = _amuletCardTransform.Find("CardBase").GetComponent<MeshRenderer>();
		// Base mesh takes the sleeve material; the two float properties are set on the renderer's
		// material after it has been assigned.
		AmuletBase.material = BaseTexture;
		AmuletBase.material.SetFloat("_CullMode", 2.0f);	//CullMode.Back
		AmuletBase.material.SetFloat("_ZWriteMode", 1.0f);	//SrendererType.Geometry
		_amuletRotationOnlyIcon = CardBaseInit(_amuletCardTransform);

		// アミュレットスペキュラ
		SpecularObj = _amuletCardTransform.Find("SpecularField").gameObject;
		// Amulet, spell and follower setups differ only in object names, child paths and these
		// frame material and texture names.
		SpecularMat = ResLoad.LoadObject<Material>(ResLoad.GetAssetTypePath("FieldCardFrameSpecularMat", ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus), true);
		T0 = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Field_a_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon));
		T1 = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Field_n_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon));
		CardInitSpecular(SpecularObj, SpecularMat, T0, T1);
	}

	/// <summary>
	/// 呪文カード情報初期化
	/// </summary>
	/// <param name="i"></param>
	/// <param name="detailCards"></param>
	/// <param name="BaseTexture"></param>
	private void CardInitSpell(int i, List<UIBase_CardManager.CardObjData> detailCards, Material BaseTexture)
	{
		//呪文カード初期化
		GameObject SpellCardObj = null;
		GameObject SpecularObj = null;
		Material SpecularMat = null;
		ResourcesManager ResLoad = Toolbox.ResourcesManager;
		Texture T0 = null;
		Texture T1 = null;
		_spellCardObj = NGUITools.AddChild(CardDetailTweenObj, detailCards[i].CardObj);
		SpellCardObj = _spellCardObj;
		SpellCardObj.gameObject.SetActive(true);
		SpellCardObj.name = "SpellCard";
		SpellCardObj.GetComponent<CardListTemplate>().HideLabels();   // It shows the front card on its Cost/Name labels, not the copied card's.
		_spellCardTransform = SpellCardObj.transform;
		_spellCostLabel = _spellCardTransform.Find("Cost(Clone)/CostLabel").GetComponent<UILabel>();              //子供から持ってくる
		_spellCardTransform.Find("Cost(Clone)").gameObject.SetActive(true);
		_spellNameLabel = _spellCardTransform.Find("Name(Clone)/NameLabel").GetComponent<UILabel>();              //子供から持ってくる
		_spellCardTransform.Find("Name(Clone)").gameObject.SetActive(true);

		// ベースカードの文章色
		MeshRenderer SpellBase = _spellCardTransform.Find("CardBase").GetComponent<MeshRenderer>();
		SpellBase.material = BaseTexture;
		SpellBase.material.SetFloat("_CullMode", 2.0f);	//CullMode.Back
		SpellBase.material.SetFloat("_ZWriteMode", 1.0f);	//SrendererType.Geometry
		_spellRotationOnlyIcon = CardBaseInit(_spellCardTransform);

		// 呪文スペキュラ
		SpecularObj = _spellCardTransform.Find("SpecularSpell").gameObject;
		SpecularMat = ResLoad.LoadObject<Material>(ResLoad.GetAssetTypePath("SpellCardFrameSpecularMat", ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus), true);
		T0 = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Spell_a_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon));
		T1 = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Spell_n_3", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon));
		CardInitSpecular(SpecularObj, SpecularMat, T0, T1);
	}

	/// <summary>
	/// フォロワーカード情報初期化
	/// </summary>
	/// <param name="i"></param>
	/// <param name="detailCards"></param>
	/// <param name="BaseTexture"></param>
	private void CardInitFollower(int i, List<UIBase_CardManager.CardObjData> detailCards, Material BaseTexture)
	{
		//キャラクターカード初期化
		GameObject followerCardObj = null;
		GameObject SpecularObj = null;
		Material SpecularMat = null;
		ResourcesManager res = Toolbox.ResourcesManager;
		Texture T0 = null;
		Texture T1 = null;
		_followerCardObj = NGUITools.AddChild(CardDetailTweenObj, detailCards[i].CardObj);
		followerCardObj = _followerCardObj;
		followerCardObj.gameObject.SetActive(true);
		followerCardObj.name = "FollowerCard";
		followerCardObj.GetComponent<CardListTemplate>().HideLabels();   // It shows the front card on its Cost/Name labels, not the copied card's.
		_followerTransform = followerCardObj.transform;

		_followerAtkLabel = _followerTransform.Find("Atk(Clone)/AtkLabel").GetComponent<UILabel>();              //子供から持ってくる
		_followerAtkLabel.gameObject.SetActive(true);                                                           //プレハブがデフォルトで持ってくると誤動作する為再設定
		_followerTransform.Find("Atk(Clone)").gameObject.SetActive(true);                                       //プレハブがデフォルトで持ってくると誤動作する為再設定
		_followerLifeLabel = _followerTransform.Find("Life(Clone)/LifeLabel").GetComponent<UILabel>();          //子供から持ってくる
		_followerTransform.Find("Life(Clone)").gameObject.SetActive(true);                                      //プレハブがデフォルトで持ってくると誤動作する為再設定
		_followerCostLabel = _followerTransform.Find("Cost(Clone)/CostLabel").GetComponent<UILabel>();          //子供から持ってくる
		_followerTransform.Find("Cost(Clone)").gameObject.SetActive(true);                                      //プレハブがデフォルトで持ってくると誤動作する為再設定
		_followerNameLabel = _followerTransform.Find("Name(Clone)/NameLabel").GetComponent<UILabel>();          //子供から持ってくる
		_followerTransform.Find("Name(Clone)").gameObject.SetActive(true);                                      //プレハブがデフォルトで持ってくると誤動作する為再設定

		// ベースカードの文章色
		MeshRenderer followerBase = _followerTransform.Find("CardBase").GetComponent<MeshRenderer>();
		followerBase.material = BaseTexture;
		followerBase.material.SetFloat("_CullMode", 2.0f);	//CullMode.Back
		followerBase.material.SetFloat("_ZWriteMode", 1.0f);	//SrendererType.Geometry
		_followerRotationOnlyIcon = CardBaseInit(_followerTransform);

		// キャラクタースペキュラ
		SpecularObj = _followerTransform.Find("SpecularUnit").gameObject;
		SpecularMat = res.LoadObject<Material>(res.GetAssetTypePath("UnitCardFrameSpecularMat", ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus), true);
		T0 = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Unit_a_4", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon));
		T1 = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath("tx_Card_Unit_n_4", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon));
		CardInitSpecular(SpecularObj, SpecularMat, T0, T1);
	}

	/// <summary>
	/// スペキュラー初期化
	/// </summary>
	/// <param name="specularObj"></param>
	/// <param name="specularMaterial"></param>
	/// <param name="specularTexture0"></param>
	/// <param name="specularTexture1"></param>
	private void CardInitSpecular(GameObject specularObj, Material specularMaterial, Texture specularTexture0, Texture specularTexture1)
	{
		// Does nothing when no specular child was found. Otherwise it flips the specular child 180
		// degrees on y, rebinds the shader found by name, assigns the material and both textures,
		// then shows the child on layer 18.
		if (specularObj != null)
		{
			specularObj.transform.localRotation = UnityEngine.Quaternion.Euler(0, 180, 0);
			// Looks the shader up again by its own name and reassigns it, so the material uses the
			// shader instance that Shader.Find returns.
			specularMaterial.shader = UnityEngine.Shader.Find(specularMaterial.shader.name);
			specularObj.GetComponent<MeshRenderer>().material = specularMaterial;
			specularObj.GetComponent<MeshRenderer>().material.SetTexture("_AOREFSPEC", specularTexture0);
			specularObj.GetComponent<MeshRenderer>().material.SetTexture("_BumpMap", specularTexture1);
			specularObj.SetActive(true);
			specularObj.layer = 18;
		}
	}

	/// <summary>
	/// マイページで表示してるカードの中が切り絵カードがあるかどうか
	/// </summary>
	public bool canMyPageCardMove()
	{
		// マイページで表示してるカードの中に切り絵カードが一つもなかった場合は切り絵カードを読み込みしないようにする
		if (_followerCardObj == null && _spellCardObj == null && _amuletCardObj == null)
		{
			// False when DetailInit created no detail copy of any kind.
			return false;
		}
		return true;
	}

	/// <summary>
	/// アップデートでのカードの情報変更処理
	/// </summary>
	public void UpdateSelectCard()
	{
		// Runs only after InstantiateCards has laid out the ring and only for a valid, changed
		// selection.
		if (_scene != 1) { return; }

		int nowIndex = cardMoveManager.getNowSelIndex();
		if (nowIndex <= -1) { return; }
		if (_oldIndex == nowIndex) { return; }

		// The evolved flag is read before moving to the new index; if the previous card was shown
		// evolved, settingCard is forced to redraw even when the card id is the same.
		bool old_f = IsAfterEvolution(_oldIndex);
		_oldIndex = nowIndex;
		settingCard(nowIndex, old_f);
	}

	/// <summary>
	/// カードの情報を再設定
	/// </summary>
	/// <param name="nowIndex">カードIndex</param>
	/// <param name="forceGraphicChange">カードIDが同じでもなんでもカード画像の切り替えは強制処理をするかどうか</param>
	private void settingCard(int nowIndex, bool forceGraphicChange = false)
	{
		// Indices past the ring are ignored; callers filter out negative ones.
		if (nowIndex >= _cardList.Count)
		{
			return;
		}

		// Example: selecting index 2 whose id equals _previousCenterCardId returns here unless
		// forceGraphicChange is true.
		var cardId = _cardList[nowIndex].ids;
		// 前回選択していたカードと同じ場合は処理しない
		if (_previousCenterCardId == cardId && !forceGraphicChange)
		{
			return;
		}
		_previousCenterCardId = cardId;

		// 切り絵カードが選択されているかどうか
		var param = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(cardId);
		// カード効力ダイアログを表示用に切り絵カードIDを通常カードIDに変換
		CardDetail.UpdateCardData(param.NormalCardId);
		// カードのタイプを設定
		_currentCardType = param.CharType;
		if (_currentCardType == CardBasePrm.CharaType.NORMAL)
		{
			// Selecting a follower always shows its normal face first, whatever was shown before.
			_isAfterEvo = false;
			//デフォルトカード状態入力
			_followerAtkLabel.text = _cardList[nowIndex].Atks;
			_followerLifeLabel.text = _cardList[nowIndex].lifes;
			_followerCostLabel.text = _cardList[nowIndex].Cost;
			_followerNameLabel.text = _cardList[nowIndex].Names;

			//名前ラベルの縦位置を修正
			Global.SetRepositionNameLabel(_followerNameLabel, _cardList[nowIndex].Names, false);

			//不要カードオフ
			_followerCardObj.gameObject.SetActive(false);
			//プレミアム用ラベル調整
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_followerAtkLabel, _cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_followerCostLabel, _cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_followerLifeLabel, _cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_followerNameLabel, _cardList[nowIndex].isPremiere);
			//カードオン
			_followerCardObj.gameObject.SetActive(true);

			// The other two copies are hidden only if they exist, since any kind may be missing.
			if (_spellCardObj != null)
			{
				_spellCardObj.gameObject.SetActive(false);
			}
			if (_amuletCardObj != null)
			{
				_amuletCardObj.gameObject.SetActive(false);
			}

			_followerRotationOnlyIcon.SetActive(param.IsResurgentCard);
		}
		else if (_currentCardType == CardBasePrm.CharaType.SPELL)
		{
			//呪文カード入力
			_spellNameLabel.text = _cardList[nowIndex].Names;

			//名前ラベルの縦位置を修正
			Global.SetRepositionNameLabel(_spellNameLabel, _cardList[nowIndex].Names, false);

			_spellCostLabel.text = _cardList[nowIndex].Cost;
			//不要カードオフ
			_spellCardObj.gameObject.SetActive(false);
			//プレミアム用ラベル調整
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_spellCostLabel, _cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_spellNameLabel, _cardList[nowIndex].isPremiere);
			//ステータスオン
			_spellCardObj.gameObject.SetActive(true);

			if (_followerCardObj != null)
			{
				_followerCardObj.gameObject.SetActive(false);
			}
			if (_amuletCardObj != null)
			{
				_amuletCardObj.gameObject.SetActive(false);
			}

			_spellRotationOnlyIcon.SetActive(param.IsResurgentCard);
		}
		else if (_currentCardType == CardBasePrm.CharaType.FIELD || _currentCardType == CardBasePrm.CharaType.CHANT_FIELD)
		{
			//アミュレットカード入力
			_amuletNameLabel.text = _cardList[nowIndex].Names;

			//名前ラベルの縦位置を修正
			Global.SetRepositionNameLabel(_amuletNameLabel, _cardList[nowIndex].Names, false);

			_amuletCostLabel.text = _cardList[nowIndex].Cost;
			//不要カードオフ
			_amuletCardObj.gameObject.SetActive(false);
			//プレミアム用ラベル調整
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_amuletCostLabel, _cardList[nowIndex].isPremiere);
			UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_amuletNameLabel, _cardList[nowIndex].isPremiere);
			//ステータスオン
			_amuletCardObj.gameObject.SetActive(true);

			if (_followerCardObj != null)
			{
				_followerCardObj.gameObject.SetActive(false);
			}
			if (_spellCardObj != null)
			{
				_spellCardObj.gameObject.SetActive(false);
			}

			_amuletRotationOnlyIcon.SetActive(param.IsResurgentCard);
		}

		//切り絵

		Transform cardTransform = _cardList[nowIndex].CardObj.transform;
		GameObject cardObj = null;
		LODGroup cardLODGroup = null;
		LODGroup sourceLODGroup = null;
		// Picks the visible detail copy and pairs the selected ring card's LODGroup with that
		// copy's LODGroup.
		switch (_currentCardType)
		{
			case CardBasePrm.CharaType.FIELD:
			case CardBasePrm.CharaType.CHANT_FIELD:
				{
					cardObj = _amuletCardObj.gameObject;
					cardLODGroup = cardTransform.GetComponent<LODGroup>();
					sourceLODGroup = _amuletCardTransform.GetComponent<LODGroup>();
				}
				break;

			case CardBasePrm.CharaType.NORMAL:
				{
					cardObj = _followerCardObj.gameObject;
					cardLODGroup = cardTransform.GetComponent<LODGroup>();
					sourceLODGroup = _followerTransform.GetComponent<LODGroup>();
				}
				break;

			case CardBasePrm.CharaType.SPELL:
				{
					cardObj = _spellCardObj.gameObject;
					cardLODGroup = cardTransform.GetComponent<LODGroup>();
					sourceLODGroup = _spellCardTransform.GetComponent<LODGroup>();
				}
				break;
		}

		// Copies, LOD by LOD, the first renderer's shared materials from the selected ring card
		// onto the visible detail copy, so the detail shows the selected card's art. This expects
		// the ring card to have at least as many LOD levels as the detail copy.
		LOD[] cardLODs = sourceLODGroup.GetLODs();
		LOD[] sourceLODs = cardLODGroup.GetLODs();
		var len1 = cardLODs.Length;
		for (var i = 0; i < len1; i++)
		{
			LOD cardLOD = cardLODs[i];
			LOD sourceLOD = sourceLODs[i];
			cardLOD.renderers[0].sharedMaterials = sourceLOD.renderers[0].sharedMaterials;
		}

		// Snaps the visible copy back to the holder's origin.
		cardObj.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// カードの再配置
	/// </summary>
	public void SetCardTransform()
	{
		// カード拡縮処理
		{
			float nearTo;

			// Cards whose world z is below -7.3 are raised and enlarged using an exponential ease
			// of that distance; all others sit at height 0 with normal scale.
			for (int i = 0; i < _cardList.Count; i++)
			{
				// カード移動時の拡縮処理
				if (_cardList[i].CardObj.transform.position.z < -7.3f)
				{
					nearTo = MotionUtils.GetEase(Mathf.Abs(_cardList[i].CardObj.transform.position.z + 7.3f), MotionUtils.EaseType.easeInExpo);
				}
				else
				{
					nearTo = 0.0f;
				}

				// If the ease returns 0.5, a card is lifted to local y 50 and scaled to (90, 90,
				// 64), halfway from normal to big.
				_cardList[i].CardObj.transform.localPosition = new Vector3(_cardList[i].CardObj.transform.localPosition.x, 100 * nearTo, _cardList[i].CardObj.transform.localPosition.z);
				_cardList[i].CardObj.transform.localScale = CARD_SCALE_NORMAL + (CARD_SCALE_BIG - CARD_SCALE_NORMAL) * nearTo;
			}
		}
	}

	/// <summary>
	/// カード回転アニメーションを行う.
	/// </summary>
	/// <param name="index">カードのインデックス.</param>
	/// <param name="isRightRotate">右回転するかどうか.</param>
	/// <returns>コルーチン.</returns>
	public void PlayCardRotationAnime(int index, bool isRightRotate)
	{
		// Runs on this component, so destroying or disabling it stops the animation.
		StartCoroutine(RunCardRotationAnime(index, isRightRotate));
	}

	private System.Collections.IEnumerator RunCardRotationAnime(int index, bool isRightRotate)
	{
		// カードの角度を初期化する.
		CardDetail.ResetAngleCardObj();

		// The one-frame wait lets the angle reset take effect before the start pose is set.
		yield return null;

		if (isRightRotate)
		{
			// Right rotation starts at -90 degrees on y and left rotation at +90; both tween to 0
			// over 1.5 seconds with easeOutExpo.
			CardDetailTweenObj.transform.rotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(CardDetailTweenObj.transform.rotation.x, -CARD_ROTATION_ANIM_ANGLE_Y, CardDetailTweenObj.transform.rotation.z));
			iTween.RotateTo(CardDetailTweenObj.gameObject, iTween.Hash("y", 0.0f,
																"time", CARD_ROTATION_ANIM_TIME,
																"easetype", iTween.EaseType.easeOutExpo));
		}
		else
		{
			CardDetailTweenObj.transform.rotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(CardDetailTweenObj.transform.rotation.x, CARD_ROTATION_ANIM_ANGLE_Y, CardDetailTweenObj.transform.rotation.z));
			iTween.RotateTo(CardDetailTweenObj.gameObject, iTween.Hash("y", 0.0f,
																"time", CARD_ROTATION_ANIM_TIME,
																"easetype", iTween.EaseType.easeOutExpo));
		}
	}

	/// <summary>
	/// 表示形成変更
	/// </summary>
	/// <param name="index">カードのインデックス</param>
	public void ChangeEvoDisplay(int index)
	{
		// Leaves without change for cards that cannot evolve or indices outside the list; isEvo
		// already covers the range, and the follower copy is the only one changed.
		if (!isEvo(index))
		{
			return;
		}

		if (index >= _cardList.Count)
		{
			return;
		}

		if (index <= -1)
		{
			return;
		}

		//ユニットカードは、コストとステータス表示等も変えなければならないので、いちいちやり直し
		//コスト
		//AP
		//タフネス
		//カードの画像
		LOD[] FLODs = _followerTransform.GetComponent<LODGroup>().GetLODs();
		// Material array of the first LOD's renderer. Slot 1 holds the card art and slot 2 the
		// class icon, and both are replaced below.
		Material[] F_Mats = FLODs[0].renderers[0].materials;

		CardParameter param = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(_cardList[index].ids);

		// Each call flips between the two faces: labels take the Evo_ values or the normal values,
		// and slot 1 takes the evolved or normal art for the card's ResourceCardId.
		if (_isAfterEvo == false)
		{
			_isAfterEvo = true;     //進化状態オン
			_followerCostLabel.text = _cardList[index].Evo_Costs;               //進化用入力
			_followerLifeLabel.text = _cardList[index].Evo_lifes;               //進化用入力
			_followerAtkLabel.text = _cardList[index].Evo_Atks;                 //進化用入力
			_followerNameLabel.text = _cardList[index].Evo_Names;               //進化用入力
			F_Mats[1] = Toolbox.ResourcesManager.FindCardMaterial(param.ResourceCardId, ResourcesManager.AssetLoadPathType.UnitCardMaterial, true);
		}
		else
		{
			_isAfterEvo = false;     //進化状態オフ
			_followerCostLabel.text = _cardList[index].Cost;                  //通常用入力
			_followerLifeLabel.text = _cardList[index].lifes;                 //通常用入力
			_followerAtkLabel.text = _cardList[index].Atks;                   //通常用入力
			_followerNameLabel.text = _cardList[index].Names;                 //通常用入力
			F_Mats[1] = Toolbox.ResourcesManager.FindCardMaterial(param.ResourceCardId, ResourcesManager.AssetLoadPathType.UnitCardMaterial, false);
		}
		// クラスによって変更
		F_Mats[2] = CardCreatorBase.GetSharedClassIconMaterial(_cardList[index].clan);

		// LOD問題修正対応

		// \note マイページ、ドラゴンゲートの進化状態の片方ステータスマテリアルの参照が切れているため、
		//       進化状態に応じて、マテリアルを入れ替える措置を行い誤魔化したが、
		//       根本解決には、参照しているオブジェクトをなくす変更が必要だが、時間がないので取り急ぎ対応し現在の問題がなくなることを最優先

		foreach (LOD lod in FLODs)
		{
			Renderer rend = lod.renderers[0];
			F_Mats[0] = rend.materials[0];
			rend.sharedMaterials = F_Mats;
		}
	}

	/// <summary>
	/// カードに進化後の情報が入っているかの判定
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public bool IsAfterEvolution(int index)
	{
		// Reports the single shared flag that ChangeEvoDisplay toggles and settingCard clears.
		return _isAfterEvo;
	}

	/// <summary>
	/// カードが進化可能かの判定
	/// </summary>
	/// <param name="index">カードIndex</param>
	/// <returns></returns>
	public bool isEvo(int index)
	{
		// False for a null list or an index outside 0..Count-1; otherwise the entry's EvolOk.
		if (_cardList == null || index >= _cardList.Count || index <= -1)
		{
			return false;
		}

		return _cardList[index].EvolOk;
	}

	/// <summary>
	/// 角度と距離から移動先の座標を求める
	/// </summary>
	/// <param name="my"></param>
	/// <param name="angle"></param>
	/// <param name="speed"></param>
	/// <returns></returns>
	Vector3 MoveAngle(Vector3 my, float angle, float speed)
	{
		// Offsets the point on the x/z plane by speed units toward an angle given in degrees,
		// leaving y unchanged. Example: angle -90 and speed 2650 give cos 0 and sin -1, so the
		// point moves by (0, 0, -2650).
		float dx = Mathf.Cos(angle * Mathf.PI / 180.0f) * speed;
		float dy = Mathf.Sin(angle * Mathf.PI / 180.0f) * speed;

		return new Vector3(my.x + dx, my.y, my.z + dy);
	}

	/// <summary>
	/// カードリストゲット
	/// raycash判定に使用
	/// </summary>
	/// <returns></returns>
	public List<UIBase_CardManager.CardObjData> getCardList()
	{
		// Returns the live list, not a copy; callers see entries nulled by CardAllDelete.
		return _cardList;
	}

	void OnDestroy()
	{
		// Releases the ring's asset group and destroys its card objects along with this component.
		CardAllDelete();
	}

	/// <summary>
	/// カード全削除
	/// </summary>
	private void CardAllDelete()
	{
		// マイページの切り絵カードのリソースを破棄する
		Toolbox.ResourcesManager.RemoveAssetGroup(_cardListAssetPath);

		// マイページでの切り絵カードのアセットパスを破棄する
		_cardListAssetPath.Clear();

		if (_cardList != null)
		{
			foreach (UIBase_CardManager.CardObjData card in _cardList)
			{
				Destroy(card.CardObj);  //カード削除
			}
			for (int i = 0; i < _cardList.Count; i++)
			{
				_cardList[i] = null;
			}
		}
		// Leaves an empty list, never null, so later Count checks keep working.
		_cardList = new List<UIBase_CardManager.CardObjData>();

		Destroy(_followerCardObj);  //目線用カード削除
		_followerCardObj = null;
		Destroy(_spellCardObj);     //目線用カード削除
		_spellCardObj = null;
	}

	/// <summary>
	/// カメラ少し引く
	/// </summary>
	public void MoveInCameraCard()
	{
		// Records the resting position first in case Start has not run yet.
		SaveCameraFirstPosition();

		// Jumps 2000 units up, then tweens back to the saved local position in 0.3 seconds.
		CameraCard.transform.localPosition = _cameraCardPos + Vector3.up * 2000f;
		iTween.MoveTo(CameraCard.gameObject, iTween.Hash("position", _cameraCardPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	#region マイページ表示デッキ取得用

	/// <summary>
	/// 最後に戦闘で使用したデッキ
	/// </summary>
	/// 1.最後に戦闘で使用したデフォルトデッキ
	/// 2.最後に戦闘で使用したカスタムデッキ
	/// 3.デフォルトデッキ1
	/// 
	/// _deckList : 3種類しかこない
	/// 
	/// <returns></returns>
	DeckData GetLastBattleDeck(out Format format)
	{
		// Restores the last-battle deck from saved preferences: a default deck by id, or a custom
		// deck whose card list and sleeve may be replaced by the saved ones. Returns null when
		// nothing matches.
		var isDefaultDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFAULT_DECK_FOR_MYPAGE);
		var lastDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_FOR_MYPAGE);
		format = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE);

		// 現在のフォーマットを超えた値の場合は、アンリミテッドを入れる
		switch (format)
		{
			// Max, Hof and Avatar saved values are read back as Unlimited.
			case Format.Max:
			case Format.Hof:
			case Format.Avatar:
				format = Format.Unlimited;
				break;
		}

		// プレハブが変わったフォーマットだと、プレハブが破棄されて、
		// _thornCardManagerやDeckCardObjを破棄しているため、ゲーム側でエラーが起きてしまうから、
		// 常にフォーマットをマックスにして上げるようにする
		// 前提として 渡って来たフォーマットでデッキを取ってしまうから

		// //デフォルトデッキだったか
		if (isDefaultDeck)
		{
			// A default deck sets the out format to Max; the lookup itself always uses Format.All.
			format = Format.Max;

			// 最後に戦闘で利用したデッキ
			var lastBattleDeck = _deckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All).FirstOrDefault((deck) => deck.GetDeckID() == lastDeckId);

			if (lastBattleDeck != null)
			{
				return lastBattleDeck;
			}

			// 言葉にも職業分あるから.
			var classOffsetId = lastDeckId + 90;
			lastBattleDeck = _deckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All).FirstOrDefault((deck) => deck.GetDeckID() == classOffsetId);

			if (lastBattleDeck != null)
			{
				return lastBattleDeck;
			}
		}
		else // カスタムデッキだったか
		{
			var primitiveDeckIdList = LitJson.JsonMapper.ToObject<List<int>>(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST));
			var sleeveIdFromSessionStorage = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID);
			long oldSleeveId;
			var sleeveIdParsed = long.TryParse(sleeveIdFromSessionStorage, out oldSleeveId);
			var oldSleeveIdExists = false;
			// The saved card list is applied only when it parses to exactly 40 ids and the saved
			// sleeve id parses as a long.
			if (primitiveDeckIdList != null && primitiveDeckIdList.Count == 40 && sleeveIdParsed)
			{
				oldSleeveIdExists = true;
			}

			// UIManager上は、最後のデッキ使用情報が残ってそうだから
			var userDeck = _deckGroupListData.GetDeckListByAttribute(DeckAttributeType.CustomDeck, format).FirstOrDefault((deck) => deck.GetDeckID() == lastDeckId);

			// Only a custom deck that exists in the saved format and is displayable is returned;
			// otherwise the method falls through to null.
			if (userDeck != null && userDeck.IsDisplayable())
			{
				if (oldSleeveIdExists)
				{
					long sleeveId;
					long.TryParse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID), out sleeveId);
					// Saved ids are sorted before being written into the deck, and the deck is
					// then marked complete.
					primitiveDeckIdList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(primitiveDeckIdList, CardMaster.CardMasterId.Default);
					userDeck.SetCardIdList(primitiveDeckIdList);
					userDeck.SetDeckSleeveID(sleeveId);
					userDeck.SetDeckIsComplete(true);
				}

				return userDeck;
			}
		}

		return null;
	}

	#endregion マイページ表示デッキ取得用

	/// <summary>
	/// マイページで表示してるカードの数をだす
	/// </summary>
	/// <returns></returns>
	public int GetDetailCardCount()
	{
		// Between 0 and 3: one id per card kind found in the ring.
		return _circleViewCardList.Count;
	}

	private void Update()
	{
		switch (_cardViewState)
		{
			case CARD_VIEW_STATE_FIRST:
				// Requested every frame for as long as this stage waits.
				UIManager.GetInstance().CreatFadeBlack();

				// Waits for setup and for LoadDeckInfo's data. The lock count raised here is
				// lowered in the CREATE_WAIT stage.
				if (UIManager.GetInstance().IsWizardSetupFinish() && _deckGroupListData != null)
				{
					// 中央カードのロード処理を行っているので、
					// テーブル表示ななめ後ろに移動をする
					// ここでロックカウントは増加させるが、デクリメントはここを通ってくる途中のMyPageHomeMenu_Fでさせるようにする
					// 幾つかの処理が、
					// 1.カードの切り絵フィックスを行う、
					// 2.テーブル表示ななめ後ろに移動させる処理
					// テーブル表示ななめ後ろに移動させる処理をしている
					// テーブル処理のIf文で処理が任せれていてまずい処理に入るため、
					// 1.カードの切り絵フィックスを行うの後に実行されるようにロックカウントを増加させるようにしている
					UIManager.GetInstance().Force_Increment_LockCountChangeView();
					++_cardViewState;

					var format = Format.Max;

					// 最後に戦闘でつかったカードがマイページでのデフォルトのカード
					var deck = GetLastBattleDeck(out format);

					if (deck != null)
					{
						UIManager.GetInstance().MyPageHomeCardLoadDeck(this.gameObject, deck, _circleCardLayer);
					}
					else
					{
						// カスタムデッキを取ってくる処理を行う
						deck = _deckGroupListData.GetDeckListByAttribute(DeckAttributeType.CustomDeck, format).FirstOrDefault();

						if (deck != null && deck.IsDisplayable())
						{
							UIManager.GetInstance().MyPageHomeCardLoadDeck(this.gameObject, deck, _circleCardLayer);
						}
						else
						{
							UIManager.GetInstance().MyPageHomeCardLoadDeck(this.gameObject, _deckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All).First(), _circleCardLayer);
						}
					}
				}
				break;

			case CARD_VIEW_STATE_LOAD_WAIT:
				if (UIManager.GetInstance().isCardCreatEnd())
				{
					// When the deck's cards are built, the ring is rebuilt and the first spell,
					// follower and amulet found, in ring order, are requested as detail cards.
					++_cardViewState;

					//前に出しているリストを初期化
					initCard();

					var cardList = UIManager.GetInstance().getCardListObjs();

					_circleViewCardList = new List<int>();

					// まず呪文が先頭（左にすでに配置済みのカードに呪文カードを持っているかどうか）位置か
					bool getSpell = false;

					// つぎにフォロワーが先頭（中央の配置済みのカードにフォロワーカードを持っているかどうか）位置か
					bool getFollower = false;

					//右からアミュレットが先頭(右にすでに配置済みのカードにアミュレットカードを持っているかどうか)位置そのためbool値追加
					bool getLast = false;

					for (int i = 0; i < cardList.Count; i++)
					{
						var cardaObj = cardList[i];
						var type = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(cardaObj.ids).CharType;

						// 取得判定
						if (getSpell == false && type == CardBasePrm.CharaType.SPELL)
						{
							_circleViewCardList.Add(cardaObj.ids);
							getSpell = true;
						}

						if (getFollower == false && type == CardBasePrm.CharaType.NORMAL)
						{
							_circleViewCardList.Add(cardaObj.ids);
							getFollower = true;
						}

						if (getLast == false)
						{
							if (type == CardBasePrm.CharaType.FIELD || type == CardBasePrm.CharaType.CHANT_FIELD)
							{
								_circleViewCardList.Add(cardaObj.ids);
								getLast = true;
							}
						}

						// Stops scanning once all three kinds are found; with fewer kinds the list
						// ends up shorter.
						if (getFollower && getSpell && getLast)
						{
							break;
						}
					}

					UIManager.GetInstance().CardLoadSelect(this.gameObject, _circleViewCardList, _circleCardLayer, false, null, true, CardMaster.CardMasterId.Default);
				}
				break;

			case CARD_VIEW_STATE_CREATE_WAIT:
				if (UIManager.GetInstance().isCardCreatEnd())
				{
					// Moves to FINISH, lowers the lock count raised in FIRST, and starts the
					// detail setup at the menu's current index.
					++_cardViewState;
					UIManager.GetInstance().Force_Decrement_LockCountChangeView();

					StartCoroutine(DetailInit(cardMoveManager.getNowSelIndex()));
				}
				break;
		}
	}

	/// <summary>
	/// デッキ情報のロード処理
	/// マイページのメニューに切り絵カードが並ぶのに必要になる
	/// </summary>
	/// <param name="onFinish">ロードが完了した後呼ばれる</param>
	public void LoadDeckInfo(Action onFinish = null)
	{
		// Nulling the data first makes Update's first stage wait until the request completes.
		_deckGroupListData = null;

		DeckInfoTask task = new DeckInfoTask(false);
		task.SetParameter(Wizard.Format.All);

		// The request runs as a coroutine on UIManager, and its callback stores the result and
		// then calls onFinish.
		UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task,
			(result) =>
			{
				_deckGroupListData = task.DeckGroupListData;

				onFinish.Call();
			}
			));
	}

	/// <summary>
	/// 一度カードを読み込んだ後のカードが表示されている時にまたラストバトルデッキ情報を読み込んで
	/// 改めて切り絵カードを生成させるように変更を促す処理
	/// </summary>
	public void ReloadCardCircle()
	{
		// カード表示が終わった状態でまた読み込まれた時は、リセット処理を行って、
		// ラストバトルデッキ情報の再読み込み処理からまた始まるように初期化するための処理
		if (_cardViewState == CARD_VIEW_STATE_FINISH)
		{
			// デッキ情報の読み込み
			LoadDeckInfo();
			// 切り絵カードを消す
			CardAllDelete();
			// 初期化処理
			_cardViewState = CARD_VIEW_STATE_FIRST;
		}
	}
}
