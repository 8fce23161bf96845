/*
 * Loads the assets needed to show card list entries for a set of card ids, then instantiates one
 * CardListTemplate per id under a parent and hands the list to a callback. GetLoadList builds the
 * path list: card material paths from GetCardPath, optionally the card frame atlas, then nine
 * class icon paths. CanView uses that list to report whether every asset is present and not due
 * for redownload. Load runs the group load on UIManager's coroutine runner and then builds the
 * cards through CreateAllCard and CreateCard. Paths recorded in _loadFileList are released by
 * Release, which also runs from OnDestroy.
 */
using Cute;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 一度も読み込んでいないカードを生成しても、何も表示されない不具合の対策で、カードをロードするために作成
    /// 部屋でもカード生成がバラバラで、ここに切り出して共通化しました
    /// </summary>
    public class ResourceDownloadCardFactory : MonoBehaviour
    {
        // ロードしたファイルのリスト(解放用)
        private List<string> _loadFileList = new List<string>();

        /// <param name="classType">指定されたクラスのアイコンファイルパスを取得</param>
        /// <param name="isFetch">DLされていないファイルパスを許すか</param>
        private static string GetClassIconPath(
            CardBasePrm.ClanType classType,
            bool isFetch)
        {
            // The enum value becomes a two-digit suffix, so clan value 3 gives the asset name
            // "class_card_03".
            var fileId = (int)classType;
            return Toolbox.ResourcesManager.GetAssetTypePath(
                "class_card_" + fileId.ToString("00"),
                ResourcesManager.AssetLoadPathType.CardFrameClassIcon,
                isFetch);
        }

        /// <summary>
        /// 全てのカードが読み込まれているか = 再ダウンロード対象のファイルがないか判断
        /// </summary>
        /// <param name="cardIdList">生成するカードID</param>
        /// <returns></returns>
        public bool CanView(List<int> cardIdList)
        {
            // Checks the same list that Load requests, with the card frame included, so a true
            // result means Load should find every asset present.
            foreach (var path in GetLoadList(cardIdList, true))
            {
                var asseHandle =
                    Toolbox.AssetManager.GetAssetHandle(
                        path,
                        true);
                if (path == null)
                {
                    // みつからない場合
                    return false;
                }

                // An asset flagged for redownload under the current resource quality setting makes
                // the whole set unviewable.
                if (asseHandle
                    .isReDownloadAsset(CustomPreference.IsNormalResource))
                {
                    // 再ダウンロード対象ファイルがあった
                    return false;
                }
            }
            return true;
        }

        private List<string> GetLoadList(
            List<int> cardIdList,
            bool needCardFrame)
        {
            // Starts from card material paths only; ids whose path comes back empty are already
            // dropped here.
            var loadList = GetCardPath(cardIdList);

            // CanView passes true so the frame atlas is checked; Load passes false and appends the
            // frame itself after recording the release list.
            if (needCardFrame)
            {
                loadList.Add(
                    UIManager.GetInstance().GetSceneAssetPath(
                        UIAtlasManager.AssetBundleNames.CardFrame));
            }
            // Class icons for enum values 0 through 8 are always included, whatever clans the
            // requested cards belong to.
            for (int i = 0; i < 9; ++i)
            {
                loadList.Add(
                    GetClassIconPath(
                        (CardBasePrm.ClanType)i,
                        isFetch: false));
            }

            return loadList;
        }

        public void Load(List<int> cardIdList,
                         GameObject parent,
                         Action<List<CardListTemplate>> onFinish)
        {
            // Passed through to LoadAssetGroup as its last argument.
            bool isFetch = true;
            var loadList = GetLoadList(cardIdList, false);
            // Only the card material and class icon paths are recorded for Release; the frame
            // atlas path is appended afterwards and is registered as a resident atlas in the
            // completion callback instead.
            _loadFileList.AddRange(loadList);
            loadList.Add(
                UIManager.GetInstance().GetSceneAssetPath(
                    UIAtlasManager.AssetBundleNames.CardFrame));

            // The coroutine runs on UIManager rather than on this component, so it does not stop
            // when this object is disabled.
            UIManager.GetInstance().StartCoroutine(
                Toolbox.ResourcesManager.LoadAssetGroup(
                    loadList,
                    () =>
                    {
                        // Registers the card frame atlas as resident before any card is built,
                        // since CreateCard sets frames through SetFrame.
                        UIManager.GetInstance().AddResidentAtlas(
                                UIAtlasManager.AssetBundleNames.CardFrame);

                        CreateAllCard(
                            cardIdList,
                            parent,
                            onFinish);
                    },
                    true,
                    isFetch));
        }

        /// <summary>
        /// カードをロードするパスを配列で取得
        /// </summary>
        /// <param name="cardIdList">カードIDのlist</param>
        /// <returns>カードをロードするパスを配列で取得</returns>
        private List<string> GetCardPath(List<int> cardIdList)
        {
            // All lookups use the default card master.
            var masterId = CardMaster.CardMasterId.Default;
            var loadList = new List<string>();
            foreach (var cardId in cardIdList)
            {
                var param =
                    CardMaster
                        .GetInstance(masterId)
                        .GetCardParameterFromId(cardId);
                string cardPath = GetRequestPath(param);
                // Cards with no resolvable material path are skipped, so the returned list can be
                // shorter than the id list.
                if (string.IsNullOrEmpty(cardPath))
                {
                    continue;
                }
                loadList.Add(cardPath);
            }

            return loadList;
        }

        /// @brief カードに必要な画像群パス取得
        /// @return カードパス取得に必要な情報
        private string GetRequestPath(CardParameter param)
        {
            // The material is looked up through the card's NormalCardId and that card's
            // ResourceCardId, so variants pointing at the same normal card share one material
            // path.
            int nowNormalId =
                CardMaster
                    .GetInstance(CardMaster.CardMasterId.Default)
                    .GetCardParameterFromId(param.NormalCardId)
                    .ResourceCardId;

            // Any character type other than NORMAL is treated as a spell and uses the spell
            // material path.
            if (param.CharType == CardBasePrm.CharaType.NORMAL)
            {
                // ユニット
                return Toolbox.ResourcesManager.GetAssetTypePath(
                    "" + nowNormalId,
                    ResourcesManager.AssetLoadPathType.UnitCardMaterial);
            }
            else
            {
                // スペル
                return Toolbox.ResourcesManager.GetAssetTypePath(
                    "" + nowNormalId,
                    ResourcesManager.AssetLoadPathType.SpellCardMaterial);
            }
        }

        private void CreateAllCard(List<int> cardIdList,
                                   GameObject parent,
                                   Action<List<CardListTemplate>> onFinish)
        {
            // The template prefab is loaded once per batch and shared by every card created from
            // it.
            var prefab = Resources
                             .Load("Prefab/Cards/CardListTemplate")
                as GameObject;
            // Results keep the order of cardIdList, one entry per id.
            List<CardListTemplate> result = new List<CardListTemplate>();

            foreach (var cardId in cardIdList)
            {
                result.Add(CreateCard(cardId, parent, prefab));
            }

            // Runs after every card has been instantiated and filled in.
            onFinish.Call(result);
        }

        private CardListTemplate CreateCard(
            int cardId,
            GameObject parent,
            GameObject prefab)
        {
            var param =
                CardMaster.GetInstance(CardMaster.CardMasterId.Default)
                    .GetCardParameterFromId(cardId);

            // Each card is added as a child of parent, so destroying parent also removes the
            // cards.
            CardListTemplate cardObject =
                NGUITools
                    .AddChild(parent, prefab)
                    .GetComponent<CardListTemplate>();

            // The display name comes from a system text key built from the card id, for example
            // "LoadCard_100" for id 100.
            cardObject.SetId(cardId);
            // カード名を取得する
            var name = Data.SystemText.Get($"LoadCard_{cardId}");

            // カード名の表示
            cardObject._nameLabel.text = name;
            // The new-card marker is always hidden for cards built here.
            cardObject._newLabel.gameObject.SetActive(false);

            // スペルカードではなく、ユニットカードだったら
            if (param.CharType == CardBasePrm.CharaType.NORMAL)
            {
                // Attack and life labels are only filled for NORMAL cards; other types leave them
                // as the prefab has them.
                cardObject._atkLabel.text = param.Atk.ToString();
                cardObject._lifeLabel.text = param.Life.ToString();

                // 数値ラベルのスタイルを設定
                UIManager.GetInstance()
                    .getUIBase_CardManager()
                    .SetNumberLabelStyle(cardObject._atkLabel, param.IsFoil);

                UIManager.GetInstance()
                    .getUIBase_CardManager()
                    .SetNumberLabelStyle(cardObject._lifeLabel, param.IsFoil);
            }

            {
                // Cost is set for every card type, unlike attack and life.
                cardObject._costLabel.text = param.Cost.ToString();

                // 数値ラベルのスタイルを設定
                UIManager.GetInstance()
                    .getUIBase_CardManager()
                    .SetNumberLabelStyle(cardObject._costLabel, param.IsFoil);
            }

            // The material comes from the card parameters; the assets loaded by Load are expected
            // to be in memory by this point.
            cardObject._cardTexture.material =
                UIBase_CardManager.Get2dCardMaterial(param);

            // The art is pushed 3 units and the frame 1 unit along local z, separating the two
            // along that axis.
            cardObject._cardTexture.transform.localPosition
                = cardObject._cardTexture.transform.localPosition
                + new Vector3(0f, 0f, 3f);

            cardObject._frameSprite.transform.localPosition
                = cardObject._frameSprite.transform.localPosition
                + new Vector3(0f, 0f, 1f);

            // Applies the shared 2D card UV rectangle so the texture shows the same region as
            // other 2D cards.
            cardObject._cardTexture.uvRect = Global.CARD_2D_UV_RECT;

            // 額縁を設定
            cardObject.SetFrame(param);

            // 名前ラベルの配置を調整
            Global.SetRepositionNameLabel(
                cardObject._nameLabel,
                name,
                true);

            // ホロカードの際は色味を変更
            UIManager.GetInstance()
                .getUIBase_CardManager()
                .SetNameLabelStyle(
                    cardObject._nameLabel,
                    param.IsFoil);

            // カードのクラスアイコンを取得
            cardObject._classIconTexture.mainTexture =
                ClassCharaPrm.GetClassIconTexture((int)param.Clan);

            //ボスラッシュ用アイコンは持っていない場合は非表示
            cardObject.SetBossRushIconSprite(string.Empty);

            // The caller receives the configured component; the GameObject already sits under
            // parent.
            return cardObject;
        }

        /// <summary>
        /// Releasing on destroy ties the lifetime of loaded assets to this component.
        /// </summary>
        private void OnDestroy()
        {
            // Safe to run after an explicit Release, since the list is already empty then.
            Release();
        }

        public void Release()
        {
            // Removes every group path recorded by Load calls since the last release.
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
            // Clearing prevents the same paths from being removed twice on a later Release or
            // OnDestroy.
            _loadFileList.Clear();
        }
    }
}
