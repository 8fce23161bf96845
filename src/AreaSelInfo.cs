/*
 * Shows a story chapter's clear rewards in a sliding side panel. LoadClearPresent must run first:
 * it rebuilds three reward slots, creates the card detail popup, collects the card ids and asset
 * paths of every chapter's rewards, and starts LoadClearPresentInner to load them. GetLoadEnd
 * reports when that finishes. SetClearPresent then fills the slots for one chapter, sorts them
 * into card, sleeve and other tables, sizes the background and places the "acquired" label.
 * ReleaseClearPresent frees the popup, card objects and loaded assets, and MoveToScreen slides the
 * panel in or out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using UnityEngine;
using Cute;

public class AreaSelInfo : MonoBehaviour
{
	/// <summary>
	/// Local x of the panel when on screen (0) and when slid out (-1120), used by MoveToScreen.
	/// </summary>
	private const float LEFTSTAGEINFO_X_IN  = 0.0f;
	private const float LEFTSTAGEINFO_X_OUT = -1120.0f;

    /// <summary>
    /// Number of reward slots created per load. Rewards past the third in a chapter are not shown.
    /// </summary>
    private const int CLEARPRESENT_MAX = 3;
    private static readonly Vector3 CLEARPRESENT_CARD_COLLISIONSIZE = new Vector3(175.0f, 230.0f, 1.0f);
    private const int CLEARPRESENT_CARD_DEPTHOFFSET = 50;
    private const int CLEARPRESENT_RESOURCELIST_CAPACITY = 2;

    /// <summary>
    /// System text keys indexed by the integer value of UserGoods.Type. GetPresentItemName reads it
    /// only for RedEther and Rupy.
    /// </summary>
    private static readonly string[] CLEARPRESENT_NAME = new string[]
    {
        "",
        "Common_0205",
        "",
        "Common_0201",
        "",
        "",
        "",
        "",
        "",
        "Common_0115",
    };
    /// <summary>
    /// Thumbnail sprite names indexed by the integer value of UserGoods.Type.
    /// GetPresentItemSpriteName bounds-checks the index.
    /// </summary>
    private static readonly string[] CLEARPRESENT_THUMBNAIL_SPRITENAME = new string[]
    {
        "",
        "thumbnail_liquid",
        "",
        "thumbnail_crystal",
        "",
        "",
        "thumbnail_card",
        "thumbnail_emblem",
        "thumbnail_title",
        "thumbnail_rupy"
    };

    private readonly Vector3 REWARD_TABLE_DEFAULT_POSITION = new Vector3(45.0f, -85.3f, 0f);
    private readonly Vector3 REWARD_TABLE_CARD_POSITION = new Vector3(28.5f, -85.3f, 0f);
    private const float TABLE_CONTAINS_CARD_REWARD_OFFSET_X = -16.0f;
    private const int REWARD_BG_BASIC_WIDTH = 250;
    private const int REWARD_BG_OFFSET_WIDTH_PER_GOODS = 90;//x2を除く
    /// <summary>
    /// Width weight per reward type, summed over active slots by SetRewardBackgroundWidth. A reward
    /// type missing from this table makes the lookup throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<UserGoods.Type, float> REWARD_BG_OFFSET_MAGNIFICATION = new Dictionary<UserGoods.Type, float>
    {
        { UserGoods.Type.Degree, 2.0f },
        { UserGoods.Type.Card, 1.2f },
        { UserGoods.Type.Sleeve, 1.2f },
        { UserGoods.Type.Skin, 1.2f },
        { UserGoods.Type.RedEther, 1.0f },
        { UserGoods.Type.Rupy, 1.0f },
        { UserGoods.Type.Item, 1.0f },
        { UserGoods.Type.Emblem, 1.0f },
        //Type.Degree == 2枠なので倍率2倍
    };
    private const float LABEL_ONLY_DEGREE_OFFSET_Y = -10f;

    [SerializeField]
    private GameObject  _clearRewardPrefab = null;
    /// <summary>
    /// The slots made in LoadClearPresent. Reward i of a chapter always goes into slot i.
    /// </summary>
    private List<AreaSelectClearReward> _clearRewardList = new List<AreaSelectClearReward>();
    [SerializeField]
    private UITable _tableRoot = null;
    [SerializeField]
    private UITable[] _tableRewardsCategory = new UITable[(int)eTableCategory.MAX];
    private enum eTableCategory
    {
        CARD = 0,
        SLEEVE = 1,
        OTHER = 2,
        MAX = 3,
    }
    [SerializeField]
    private GameObject _cardObjEvacuationRoot = null;
    [SerializeField]
    private UISprite _spriteRewardBackground = null;
    [SerializeField]
    private UILabel _labelAcquired = null;
    [SerializeField]
    private GameObject  CardDetailRoot = null;
    [SerializeField]
    private CardDetailUI    CardDetailPrefab = null;
    /// <summary>
    /// Card detail popup created in LoadClearPresent; clicking a reward card opens it.
    /// </summary>
    private CardDetailUI    _cardDetail      = null;

    // クリア報酬の表示.
    public void SetClearPresent(StoryChapterData chapterData)
    {
	    // Null chapters or null reward arrays leave the panel unchanged. An empty reward array
	    // hides the whole panel.
	    if (chapterData == null)
		    return;

	    if (chapterData.Rewards == null)
		    return;
        
	    if (chapterData.Rewards.Length > 0)
		    gameObject.SetActive(true);
	    else
	    {
		    gameObject.SetActive(false);
		    return;
	    }
            

        bool isAcquired = chapterData.IsCleared;

        // Hides every slot first, so slots not refilled below stay hidden.
        for (int i = 0; i < _clearRewardList.Count; i++)
        {
            _clearRewardList[i].gameObject.SetActive(false);
        }
        var presented_item_set = new HashSet<long>();
        for (int i = 0; i < chapterData.Rewards.Length; ++i)
        {
	        // Skipping a null reward leaves its slot hidden, because slot index follows reward
	        // index.
	        if (chapterData.Rewards[i] == null)
	        {
		        continue;
	        }

	        // Stops at the slot count. Before LoadClearPresent has made slots the list is empty,
	        // so nothing is shown.
	        if (i >= _clearRewardList.Count)
	        {
		        break;
	        }

            // A card already shown in an earlier slot is skipped, leaving this slot hidden. For
            // example, rewards [card 5, card 5, rupy] show slots 0 and 2 only.
            if (chapterData.Rewards[i].RewardType == (int) UserGoods.Type.Card)
            {
	            if (presented_item_set.Contains(chapterData.Rewards[i].RewardUserGoodsId))
	            {
		            continue;
	            }
                presented_item_set.Add(chapterData.Rewards[i].RewardUserGoodsId);
            }

            _clearRewardList[i].gameObject.SetActive(true);
            _clearRewardList[i].ShowReward((UserGoods.Type)chapterData.Rewards[i].RewardType,
                                            chapterData.Rewards[i].RewardUserGoodsId,
                                            chapterData.Rewards[i].RewardNumber,
                                            isAcquired);
        }

        // These calls run in this order because the background width and label position read the
        // slots' active state and the positions the tables give them.
        RepositionRewards();
        SetRewardBackgroundWidth();
        SetAcquiredLabel(isAcquired);
    }

    /// <summary>
    /// Moves each active slot under the table for its category, lays out the category tables and
    /// then the root table. When cards are present, the root uses the card position and the
    /// non-card tables are nudged 16 units left.
    /// </summary>
    private void RepositionRewards()
    {
        //カテゴリ分け
        for (int categoryIndex = 0; categoryIndex < _tableRewardsCategory.Length; categoryIndex++)
        {
            // All category tables start hidden, so one with no rewards stays hidden and is skipped
            // by both the layout step and the card check below.
            _tableRewardsCategory[categoryIndex].gameObject.SetActive(false);
        }

        for (int rewardsIndex = 0; rewardsIndex < _clearRewardList.Count; rewardsIndex++)
        {
            if (_clearRewardList[rewardsIndex].gameObject.activeSelf)
            {
                int categoryIndex;
                switch (_clearRewardList[rewardsIndex].RewardGoodsType)
                {
                    case UserGoods.Type.Card:
                        categoryIndex = (int)eTableCategory.CARD;
                        break;
                    case UserGoods.Type.Sleeve:
                        categoryIndex = (int)eTableCategory.SLEEVE;
                        break;
                    default:
                        categoryIndex = (int)eTableCategory.OTHER;
                        break;
                }
                Transform rewardTransform = _clearRewardList[rewardsIndex].gameObject.transform;
                rewardTransform.SetParent(_tableRewardsCategory[categoryIndex].transform);
                rewardTransform.SetAsLastSibling();//tableConfigがNoneの状態でReposition()が動かないよう、表示順を入れ替える
                _tableRewardsCategory[categoryIndex].gameObject.SetActive(true);
            }
        }

        for (int categoryIndex = 0; categoryIndex < _tableRewardsCategory.Length; categoryIndex++)
        {
            if (_tableRewardsCategory[categoryIndex].gameObject.activeInHierarchy)
            {
                _tableRewardsCategory[categoryIndex].Reposition();
            }
        }

        _tableRoot.Reposition();
        // Index 0 is the card table; it is active only if some active slot holds a card.
        if (_tableRewardsCategory[0].gameObject.activeInHierarchy)
        {
            //Cardが含まれている場合の処理
            _tableRoot.transform.localPosition = REWARD_TABLE_CARD_POSITION;
            for (int categoryIndex = 0; categoryIndex < _tableRewardsCategory.Length; categoryIndex++)
            {
                if (categoryIndex != (int)eTableCategory.CARD)
                {
                    Vector3 localPos = _tableRewardsCategory[categoryIndex].transform.localPosition;
                    localPos.x += TABLE_CONTAINS_CARD_REWARD_OFFSET_X;
                    _tableRewardsCategory[categoryIndex].transform.localPosition = localPos;
                }
            }
        }
        else
        {
            _tableRoot.transform.localPosition = REWARD_TABLE_DEFAULT_POSITION;
        }
    }

    private void SetRewardBackgroundWidth()
    {
        // Sums the weights of the active rewards. Example: a card and a degree give 1.2 + 2.0 =
        // 3.2, so width = 250 + (int)(90 * 3.2) = 250 + 288 = 538.
        float rewardsWidthMagnification = 0f;
        for (int i = 0; i < _clearRewardList.Count; ++i)
        {
            if (_clearRewardList[i].gameObject.activeInHierarchy)
            {
                UserGoods.Type rewardType = _clearRewardList[i].RewardGoodsType;
                rewardsWidthMagnification += REWARD_BG_OFFSET_MAGNIFICATION[rewardType];
            }
        }
        int width = REWARD_BG_BASIC_WIDTH + (int)(REWARD_BG_OFFSET_WIDTH_PER_GOODS * rewardsWidthMagnification);
        _spriteRewardBackground.width = width;
    }

    private void SetAcquiredLabel(bool isAcquired)
    {
        /*
        * #7373対応：ラベル位置を調整
        * Degreeが取得できる（＋Degreeしかない）場合は1行、
        * Cardが取得できる場合は2行、それ以外は3行で表示となっている為、
        * あらかじめ調整されている位置に条件分岐のy軸オフセットを与えて調整。
        */
        _labelAcquired.gameObject.SetActive(isAcquired);
        if (!isAcquired)
            return;

        // Centres the label between the leftmost and rightmost reward in world x, for example
        // rewards at -0.4 and 0.2 give -0.1. Its local y follows the root table, 10 units lower
        // when every active reward is a degree.
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        bool isOnlyDegree = true;
        for (int i = 0; i < _clearRewardList.Count; ++i)
        {
            if (_clearRewardList[i].gameObject.activeInHierarchy)
            {
                Transform rewardTransform = _clearRewardList[i].GetRewardTransform();
                minX = Mathf.Min(minX, rewardTransform.position.x);
                maxX = Mathf.Max(maxX, rewardTransform.position.x);
                if (_clearRewardList[i].RewardGoodsType != UserGoods.Type.Degree)
                {
                    isOnlyDegree = false;
                }
            }
        }

        Vector3 localPos = _labelAcquired.transform.position;
        localPos.x = Mathf.Lerp(minX, maxX, 0.5f);

        _labelAcquired.transform.position = localPos;
        localPos = _labelAcquired.transform.localPosition;
        localPos.y = _tableRoot.transform.localPosition.y + (isOnlyDegree ? LABEL_ONLY_DEGREE_OFFSET_Y : 0f);
        _labelAcquired.transform.localPosition = localPos;
    }

    /// <summary>
    /// Does nothing while a previous load is still running. Each call replaces the popup and the
    /// three slots, then loads the resources of every chapter in stageDataList at once.
    /// </summary>
    public  void LoadClearPresent(IReadOnlyList<StoryChapterData> stageDataList)
    {
        if (!_isLoadEnd)
        {
            return;
        }

        // ロード終了したかのフラグをOFF.
        _isLoadEnd = false;

        // 報酬カードの解放処理.
        // ※初期化後に最大数のオブジェクトを生成する仕様にしている為、ここでの削除は不要.
        ReleaseClearPresent();

        // With no prefab, _cardDetail stays null after the release above.
        if (CardDetailPrefab != null)
        {
            // カード詳細.
            _cardDetail = Instantiate(CardDetailPrefab) as CardDetailUI;

            _cardDetail.transform.parent = CardDetailRoot.transform;
            _cardDetail.transform.localPosition = Vector3.zero;
            _cardDetail.transform.localScale = Vector3.one;

            _cardDetail.OnClose = OnCardDetailClose;

            _cardDetail.gameObject.SetActive(false);
            _cardDetail.Initialize(_cardDetail.gameObject.layer, CardMaster.CardMasterId.Default, null);

            _cardDetail.IsShowFlavorTextButton = true;
            _cardDetail.IsShowVoiceButton = true;
            _cardDetail.IsShowEvolutionButton = true;
        }

        // The old slot objects are destroyed here. New slots are added on every load.
        for (int i = 0; i < _clearRewardList.Count; ++i)
        {
            Destroy(_clearRewardList[i].gameObject);
        }
        _clearRewardList.Clear();
        // 報酬カードの生成分
        for (int i = 0; i < CLEARPRESENT_MAX; ++i)
        {
            // NGUITools.AddChild parents each new slot under the root table. RepositionRewards
            // later moves each one into a category table.
            AreaSelectClearReward clearReward = NGUITools.AddChild(_tableRoot.gameObject, _clearRewardPrefab).GetComponent<AreaSelectClearReward>();
            _clearRewardList.Add(clearReward);
        }

        // ここから、クエストの報酬のアイテムリソースをロードする処理.
        // カード系.
        var cardidlist = new List<int>(CLEARPRESENT_RESOURCELIST_CAPACITY);
        // Asset paths for non-card rewards, kept unique. Cards go in cardidlist instead, as int
        // ids cast from the long goods id.
        var rewardPathList = new List<string>();

        StoryChapterData.StoryReward rewards = null;
        // ここからクリア報酬の取得.
        for (int storyIndex = 0; storyIndex < stageDataList.Count; ++storyIndex)
        {
            for (int presentIndex = 0; presentIndex < stageDataList[storyIndex].Rewards.Length; ++presentIndex)
            {
                string path = string.Empty;
                rewards = stageDataList[storyIndex].Rewards[presentIndex];
                if (rewards != null)
                {
                    // カード.
                    if (rewards.RewardType == (int)UserGoods.Type.Card)
                    {
                        if (!cardidlist.Contains((int)rewards.RewardUserGoodsId))
                        {
                            cardidlist.Add((int)rewards.RewardUserGoodsId);
                        }
                    }
                    // アイテム.
                    else if (rewards.RewardType == (int)UserGoods.Type.Item)
                    {
                        string itemImageName = UserGoods.GetUserGoodsImageName(UserGoods.Type.Item, rewards.RewardUserGoodsId);
                        // Each non-card branch sets path, which is added below only when non-empty
                        // and not already listed. Degree rewards can need several files, so they
                        // add to the list directly instead.
                        path = Toolbox.ResourcesManager.GetAssetTypePath(
                                    itemImageName,
                                    ResourcesManager.AssetLoadPathType.Item,
                                    false);
                    }
                    // アイテム.スリーブ.
                    else if (rewards.RewardType == (int)UserGoods.Type.Sleeve)
                    {
                        long sleeveId = Toolbox.ResourcesManager.GetExistingSleeveId(rewards.RewardUserGoodsId);
                        path = Toolbox.ResourcesManager.GetAssetTypePath(
                                    sleeveId.ToString(),
                                    ResourcesManager.AssetLoadPathType.SleeveTexture,
                                    false);
                        
                        // Premium sleeves need extra files, which the card manager appends to the
                        // same list.
                        Sleeve sleeve = Data.Master.SleeveMgr.Get(sleeveId);
                        if (sleeve.IsPremiumSleeve)
                            UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref rewardPathList, sleeve);
                    }
                    // 称号
                    else if (rewards.RewardType == (int)UserGoods.Type.Degree)
                    {
                        var srcList = DegreeHelper.GetDegreeResourceList(rewards.RewardUserGoodsId, DegreeHelper.DegreeType.SMALL, false);
                        foreach (var src in srcList)
                        {
                            if (!rewardPathList.Contains(src))
                            {
                                rewardPathList.Add(src);
                            }
                        }
                    }
                    // エンブレム
                    else if (rewards.RewardType == (int)UserGoods.Type.Emblem)
                    {
                        path = Toolbox.ResourcesManager.GetAssetTypePath(
                                    rewards.RewardUserGoodsId.ToString(),
                                    ResourcesManager.AssetLoadPathType.Emblem_M,
                                    false);
                    }
                    else if (rewards.RewardType == (int)UserGoods.Type.Skin)
                    {
                        path = Toolbox.ResourcesManager.GetAssetTypePath(
                                    rewards.RewardUserGoodsId.ToString(),
                                    ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail,
                                    false);
                    }

                    if (path != string.Empty && !rewardPathList.Contains(path))
                    {
                        rewardPathList.Add(path);
                    }
                }
            }
        }

        // With nothing to load the load counts as finished at once. Otherwise the coroutine sets
        // the flag when done.
        if (cardidlist.Count == 0 && rewardPathList.Count == 0)
        {
            _isLoadEnd = true;
            return;
        }

        StartCoroutine(LoadClearPresentInner(cardidlist, rewardPathList));
    }

    /// <summary>
    /// Starts the card object build and the asset group load side by side, then polls once per
    /// frame until both are done. The asset flag is only set by the group's completion callback.
    /// </summary>
    private IEnumerator LoadClearPresentInner(List<int> cardidlist, List<string> rewardPathList)
    {
        var uiMgr = UIManager.GetInstance();
        var uiCardMgr = uiMgr.getUIBase_CardManager();
        bool isLoadRewardEnd = false;

        _loadFileList.Clear();
        bool isLoadCard = cardidlist.Count > 0;
        if (isLoadCard)
        {
            //カードオブジェクトの生成.
            int cardLayer = LayerMask.NameToLayer("FrontUI");
            // Builds 2D card objects for the ids on the FrontUI layer under this object.
            // Completion is read back from the card manager's flags in the wait loop below.
            uiMgr.CardLoadSelect(this.gameObject, cardidlist, cardLayer, true, null, false, CardMaster.CardMasterId.Default);            
        }

        //カード以外のリソースロード
        StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(rewardPathList, ()=>
        {
            // Remembers the loaded paths so ReleaseClearPresent can pass them to RemoveAssetGroup.
            _loadFileList.AddRange(rewardPathList);
            isLoadRewardEnd = true;
        }, true));

        // カードのロード終了まで待つ.
        while ((isLoadCard && (!uiCardMgr.getCreateEndFlag() || !uiCardMgr.isAssetAllReady)) || !isLoadRewardEnd)
        {
            yield return null;
        }

        // Card objects are fetched from the UI manager after loading and kept so
        // ReleaseClearPresent can destroy them.
        _cardObjList = uiMgr.getCardList2DObjs();

        //カード
        GameObject cardObj = null;

        if (_cardObjList != null)
        {
            for (int i = 0; i < _cardObjList.Count; ++i)
            {
                cardObj = _cardObjList[i].CardObj;
                if (cardObj == null)
                    continue;

                // Cards start hidden. Every NGUI texture, label and sprite in them is raised by 50
                // in depth, so they draw above lower-depth widgets, and each gets a 175x230
                // collider whose click opens the card detail.
                cardObj.SetActive(false);

                // 深度を補正.
                var uiTexList = cardObj.GetComponentsInChildren<UITexture>(true);
                foreach (UITexture tex in uiTexList)
                {
                    tex.depth += CLEARPRESENT_CARD_DEPTHOFFSET;
                }
                // 深度を補正.
                var uiLabelList = cardObj.GetComponentsInChildren<UILabel>(true);
                foreach (UILabel label in uiLabelList)
                {
                    label.depth += CLEARPRESENT_CARD_DEPTHOFFSET;
                }
                // 深度を補正.
                var uiSpriteList = cardObj.GetComponentsInChildren<UISprite>(true);
                foreach (UISprite sprite in uiSpriteList)
                {
                    sprite.depth += CLEARPRESENT_CARD_DEPTHOFFSET;
                }

                cardObj.GetComponent<CardListTemplate>().HideNum();

                cardObj.AddComponent<BoxCollider>().size = CLEARPRESENT_CARD_COLLISIONSIZE;
                cardObj.AddComponent<UIEventListener>().onClick = _cardDetail.OnPushCardDetailOn;

            }
        }

        // Hands every slot the card objects and the evacuation root. Each slot does this even when
        // no cards were loaded.
        for (int i = 0; i < CLEARPRESENT_MAX; ++i)
        {
            _clearRewardList[i].Init(_cardObjList, _cardObjEvacuationRoot);
        }

        _isLoadEnd = true;
    }

    /// <summary>
    /// Frees what LoadClearPresent and its coroutine created, except the reward slots, which the
    /// next load destroys.
    /// </summary>
    public  void ReleaseClearPresent()
    {
        if (_cardDetail != null)
        {
            Destroy(_cardDetail.gameObject);
            _cardDetail = null;
        }

        if (_cardObjList != null)
        {
            for (int i = 0; i < _cardObjList.Count ; ++i)
            {
                // Destroys each card object before the list is cleared. A null CardObj is skipped.
                if (_cardObjList[i].CardObj != null)
                    Destroy(_cardObjList[i].CardObj.gameObject);
            }
            _cardObjList.Clear();
        }

        // Releases the asset group loaded for the rewards. The path list is then emptied so a
        // second call releases nothing.
        Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
        _loadFileList.Clear();
    }

    private void OnCardDetailClose()
    {
    }
    
    private List<UIBase_CardManager.CardObjData> _cardObjList = new List<UIBase_CardManager.CardObjData>();
    private List<string> _loadFileList = new List<string>();
    private bool        _isLoadEnd = true;

    /// <summary>
    /// True when no load is running, including before the first load.
    /// </summary>
    public  bool    GetLoadEnd() { return _isLoadEnd; }

    public  void    ResetInfoPosition()
    {
        // Sets local x to 0 while keeping y and z; this matches the on-screen x used by
        // MoveToScreen.
        gameObject.transform.localPosition = new Vector3(0.0f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
    }
    public  void    MoveToScreen(bool isIn, bool isImmediate)
    {
	    // Slides over 0.5 seconds, or jumps when isImmediate is true.
	    MoveToScreenObj(gameObject, isIn ? LEFTSTAGEINFO_X_IN : LEFTSTAGEINFO_X_OUT, isImmediate ? 0.0f : 0.5f);
    }

    public  void    MoveToScreenObj(GameObject target, float localPosX, float time)
    {
        // A zero time sets local x at once. Otherwise iTween moves local x over the given seconds,
        // leaving y and z alone.
        if (Mathf.Approximately(time, 0.0f))
        {
            Vector3 newPosition = target.transform.localPosition;
            newPosition.x = localPosX;
            target.transform.localPosition = newPosition;
        }
        else
        {
            iTween.MoveTo(target, iTween.Hash("islocal", true, "x", localPosX, "time", time));
        }
    }
    /// <summary>
    /// Returns the display name for a reward of the given goods type. Master lookups that find
    /// nothing give an empty string, and so do types not listed.
    /// </summary>
    public static string GetPresentItemName(int itemID, long userGoodsId)
    {
        switch ((UserGoods.Type)itemID)
        {
            case UserGoods.Type.RedEther:
            case UserGoods.Type.Rupy:
                {
                    // itemID is used directly as an index into CLEARPRESENT_NAME, which holds keys
                    // only at the RedEther and Rupy positions.
                    return Data.SystemText.Get(CLEARPRESENT_NAME[itemID]);
                }

            case UserGoods.Type.Item:
                {
                    var item = Data.Master.ItemList.Find(data => data.UserGoodsId == userGoodsId);
                    if (item == null)
                    {
                        return string.Empty;
                    }
                    return item.name;
                }

            case UserGoods.Type.Sleeve:
                {
                    var sleeve = Data.Master.SleeveMgr.Get(userGoodsId);
                    if (sleeve == null)
                    {
                        return string.Empty;
                    }
                    return sleeve.sleeve_name;
                }
            case UserGoods.Type.Emblem:
                {
                    var emblem = Data.Master.EmblemMgr.Get(userGoodsId);
                    if (emblem == null)
                    {
                        return string.Empty;
                    }
                    return emblem._name;
                }
            case UserGoods.Type.Degree:
                {
                    var degree = Data.Master.DegreeMgr.Get((int)userGoodsId);
                    if (degree == null)
                    {
                            return string.Empty;
                    }
                    return degree._name;
                }

        case UserGoods.Type.Skin:
            {
                    var chara = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId((int)userGoodsId);
                    if (chara == null)
                    {
                            return string.Empty;
                    }
                    return chara.chara_name;
            }
        case UserGoods.Type.SpotCardPoint:
            {
                    return Data.SystemText.Get("Common_0161");
            }
        case UserGoods.Type.MyPageBG:
            // MyPageBG is looked up by the id as a string key, with no not-found check as the
            // cases above have.
            return Data.Master.MyPageCustomBGMaster[userGoodsId.ToString()].Name;
        default:
                break;
        }
        return string.Empty;
    }
    public static string GetPresentItemSpriteName(int itemID)
    {
        // Ids outside the table give an empty string, as do table slots holding an empty name.
        if (itemID < 0 || itemID >= CLEARPRESENT_THUMBNAIL_SPRITENAME.Length)
        {
            return string.Empty;
        }
        return CLEARPRESENT_THUMBNAIL_SPRITENAME[itemID];
    }
}
