/*
 * Runs the Sealed battle card pack opening. On open it disables the back key and starts a
 * coroutine that hides the footer and requests the Sealed card pack info. Once that request
 * succeeds, the coroutine sets up the CardPackManager. The request's callback turns
 * Data.ArenaData.SealedData.GachaCardList into Data.PackOpen.data, giving each card a sleeve id.
 * Pack instantiation starts only after the view scene reports ready, and the manager is given
 * SealedDeckEdit as its scene.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// シールドバトル : カードパックオープン演出
    /// </summary>
    public class SealedCardPackOpen : UIBase
    {
        [SerializeField, Tooltip("カードパックマネージャ")]
        private CardPackManager _cardPackManager = default;

        /// <summary>
        /// 開く
        /// </summary>
        protected override void onOpen()
        {
            base.onOpen();

            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

            StartCoroutine(OpenCoroutine());
        }

        /// <summary>
        /// UIオープンコルーチン
        /// </summary>
        private IEnumerator OpenCoroutine()
        {
            UIManager.GetInstance().ShowFooterMenu(false);

            var task = new PackInfoTask(ApiType.Type.ArenaSealedGetCardPackInfo);
            StartCoroutine(NetworkManager.Connect(task, code =>
            {
                // パック詳細作成
                CreateCardPackDetail();
            }));

            // Yields one frame per pass until the task reports success, so the manager is never
            // set up before that.
            while (!task.IsResultSuccess)
            {
                yield return null;
            }

            // Passes the saved auto-open setting, a hidden card detail dialog, the deck edit scene
            // and the special effect flag. The final callback defers StartInstantiateCardPack
            // until OnReadyViewScene fires.
            _cardPackManager.Init(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN), CreateCardDetailDialog(),
                UIManager.ViewScene.SealedDeckEdit, Data.ArenaData.SealedData.IsSpecialEffect, () =>
                {
                    UIManager.GetInstance().OnReadyViewScene(false, () =>
                    {
                        _cardPackManager.StartInstantiateCardPack(CreateCardPackConfig());
                    });
                });
        }

        /// <summary>
        /// カードパックコンフィグ生成
        /// </summary>
        private static PackConfig CreateCardPackConfig()
        {
            // Every Sealed opening uses this same fixed PackId.
            return new PackConfig
            {
                PackId = 70
            };
        }

        /// <summary>
        /// パック詳細作成
        /// </summary>
        private static void CreateCardPackDetail()
        {
            CardMaster cardMaster = CardMaster.GetInstance(FormatBehaviorManager.GetDefaultBehaviour(Format.Sealed).CardMasterId);
            var cardPackList = Data.ArenaData.SealedData.GachaCardList;

            foreach (var cardPack in cardPackList)
            {
                CardParameter cardParam = cardMaster.GetCardParameterFromId(cardPack.card_id);

                // int.Parse throws a FormatException if CardSetId is not numeric. The parsed id is
                // used only in the non-phantom branch.
                var cardPackId = int.Parse(cardParam.CardSetId);
                if (!cardParam.IsPhantomCard)
                {
                    // The sleeve comes from the PackInfo entry whose PackId matches the card's
                    // set, and a fixed fallback sleeve id is used when none matches. Phantom cards
                    // always get their own fixed sleeve id instead.
                    var config = Data.PackInfo.dataList.Find(x => x.PackId == cardPackId);
                    cardPack.SleeveId = (config != null ? config.SleeveId : 3000011);
                }
                else
                {
                    cardPack.SleeveId = 5070001;
                }
            }

            // The same list, with sleeve ids now written into its items, becomes the pack list,
            // paired with an empty reward list.
            Data.PackOpen.data = new PackOpenDetail
            {
                pack_list = cardPackList,
                reward_list = new List<Scripts.Network.Data.TaskData.Arena.Reward>()
            };
        }

        /// <summary>
        /// カード詳細作成
        /// </summary>
        private CardDetailUI CreateCardDetailDialog()
        {
            var cardDetailDialog = DialogCreator.CreateCardDetailDialog(gameObject, "Detail");
            cardDetailDialog.IsShowFlavorTextButton = true;
            cardDetailDialog.IsShowVoiceButton = true;
            cardDetailDialog.IsShowEvolutionButton = true;
            // Created hidden and handed to CardPackManager.Init.
            cardDetailDialog.gameObject.SetActive(false);
            return cardDetailDialog;
        }
    }
}
