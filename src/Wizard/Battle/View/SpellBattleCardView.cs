/*
 * Battle view for a spell card. It loads the spell's card-face material and its rarity material,
 * then puts both, with the shared class icon material, on every LOD renderer under the card's
 * "Skill" object. LoadResource queues the loads and this assignment as one sequence.
 * GetResourcePathes instead adds the face material path to the caller's preload list and returns
 * only the rarity load plus the assignment step. Attack and life labels are never touched, and the
 * in-play frame effect uses a control that does nothing.
 */
using System;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using UnityEngine.Rendering;
using Wizard.Battle.View.Vfx;
using Object = UnityEngine.Object;

namespace Wizard.Battle.View
{
    public class SpellBattleCardView : BattleCardView
    {
        public SpellBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
        }

        public override void InitializeVoiceInfo(int cardID)
        {
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle(CardInfo.CardId);
        }

        public override VfxBase LoadResource()
        {
            var vfx = base.LoadResource();

            var battleManager = BattleManagerBase.GetIns();
            // In a virtual enemy turn the card can have no GameObject. Every later step looks up
            // children of GameObject, so nothing is queued and an empty vfx is returned instead.
            if (battleManager.IsVirtualBattleEnemyTurn && GameObject == null)
            {
                return NullVfx.GetInstance();
            }

            var cardMaster = CardMaster.GetInstanceForBattle();
            // Steps run in registration order: the base loads, the wait for the face material, the
            // rarity material load, then the material assignment, which reads both materials back.
            var vfxPlayer = SequentialVfxPlayer.Create();
            vfxPlayer.Register(vfx);

            var cardParameter = CardInfo.BaseParameter;
            var parentObj = GameObject.transform.Find("CardObj");
            // The path comes from the ResourceCardId of the card found through NormalCardId, not
            // from this card's own ResourceCardId.
            var cardId = cardMaster.GetCardParameterFromId(cardParameter.NormalCardId).ResourceCardId.ToString();
            if (cardId.Length > 9)
            {
                cardId = cardId.Remove(cardId.Length - 1);
            }

            // Mutation cards take their face material from a separate asset path type. All other
            // spells use the plain card material path.
            var resourceName = cardId.GetAssetTypePath(CardMaster.IsMutationCardCheck(cardParameter.BaseCardId) ? Cute.ResourcesManager.AssetLoadPathType.SpellCardMutationMaterial : Cute.ResourcesManager.AssetLoadPathType.CardMaterial);
            vfxPlayer.Register(new WaitLoadResourceVfx(new[] { resourceName }));
            vfxPlayer.Register(_resourceMgr.LoadRerityMaterial(true, true, cardParameter.Rarity, CardMaster.IsChoiceBraveCardCheck(cardParameter.BaseCardId)));

            vfxPlayer.Register(InstantVfx.Create(() =>
            {
                // An id whose quotient by 1000000000 is exactly 1 drops its last digit for the
                // master lookup: 1234567890 becomes 123456789. Any other id is used as is.
                // FindCardMaterial still receives the unshortened ResourceCardId.
                var resourceId = cardParameter.ResourceCardId / 1000000000 == 1
                    ? cardParameter.ResourceCardId / 10
                    : cardParameter.ResourceCardId;
                var cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(cardParameter.ResourceCardId,
                    Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false,
                    CardMaster.IsMutationCardCheck(cardParameter.BaseCardId),
                    cardMaster.GetCardParameterFromId(resourceId).CharType);
                CardShaderDefine.ReplaceShader(cardMaterial);

                var top = parentObj.Find("Skill");
                var lodGroup = top.GetComponent<LODGroup>();
                UIManager.GetInstance().SetLayerRecursive(top, 10);

                var baseMaterial = _resourceMgr.GetRerityMaterial(true, true, cardParameter.Rarity, CardMaster.IsChoiceBraveCardCheck(cardParameter.BaseCardId));
                SetupMaterialSelfShader(baseMaterial);

                // In Unity the array index picks the submesh slot, so the order is rarity base,
                // card face, class icon.
                var materials = new[]
                {
                    baseMaterial, cardMaterial, CardCreatorBase.GetSharedClassIconMaterial(cardParameter.Clan)
                };

                var cardLods = lodGroup.GetLODs();
                for (var i = 0; i < cardLods.Length; i++)
                {
                    // Only the first renderer of each LOD level is set, and every level gets the
                    // same array.
                    cardLods[i].renderers[0].sharedMaterials = materials;
                }
            }));
            return vfxPlayer;
        }

        public override VfxBase GetResourcePathes(System.Collections.Generic.List<BattleManagerBase.ResourceInfo> resourceInfos)
        {
            base.GetResourcePathes(resourceInfos);

            // Without a GameObject, only the base paths are added and an empty vfx is returned.
            if (GameObject == null)
            {
                return NullVfx.GetInstance();
            }

            var cardMaster = CardMaster.GetInstanceForBattle();

            // カード表面情報
            var cardParameter = CardInfo.BaseParameter;
            var parentObj = GameObject.transform.Find("CardObj");
            var cardId = cardMaster.GetCardParameterFromId(cardParameter.NormalCardId).ResourceCardId.ToString();

            // 枚数込みのIDを置換するとき
            if (cardId.Length > 9)
            {
                //cardID_枚数で指定されているのでここで枚数(枚数が9桁以下になる場合"0"が追加されるので一桁で)を取り除く
                cardId = cardId.Remove(cardId.Length - 1);
            }
            var resourceName = cardId.GetAssetTypePath(CardMaster.IsMutationCardCheck(cardParameter.BaseCardId) ? Cute.ResourcesManager.AssetLoadPathType.SpellCardMutationMaterial : Cute.ResourcesManager.AssetLoadPathType.CardMaterial);
            resourceInfos.Add(new BattleManagerBase.ResourceInfo(resourceName));

            var rarityMaterialLoad = _resourceMgr.LoadRerityMaterial(true, true, cardParameter.Rarity, CardMaster.IsChoiceBraveCardCheck(cardParameter.BaseCardId));
            // The face material only goes into resourceInfos here. This player holds just the
            // rarity material load and the assignment step, which run side by side.
            var vfxPlayer = ParallelVfxPlayer.Create(rarityMaterialLoad);

            // カードの表面の情報
            vfxPlayer.Register(InstantVfx.Create(() =>
            {
                // Checked again when the step runs, because the GameObject can be destroyed after
                // this method returns.
                if (GameObject == null)
                {
                    return;
                }

                var resourceId = cardParameter.ResourceCardId / 1000000000 == 1
                    ? cardParameter.ResourceCardId / 10
                    : cardParameter.ResourceCardId;
                var cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(cardParameter.ResourceCardId,
                    Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false,
                    CardMaster.IsMutationCardCheck(cardParameter.BaseCardId),
                    cardMaster.GetCardParameterFromId(resourceId).CharType,
                    CardMaster.IsChoiceBraveCardCheck(cardParameter.BaseCardId));
                CardShaderDefine.ReplaceShader(cardMaterial);

                var top = parentObj.Find("Skill");
                var lodGroup = top.GetComponent<LODGroup>();
                UIManager.GetInstance().SetLayerRecursive(top, 10);

                // Choice brave cards load their own mesh and put it on the first two MeshFilters
                // of the normal card template. Index 0 gets the mesh for false and index 1 the
                // mesh for true.
                if (CardMaster.IsChoiceBraveCardCheck(cardParameter.BaseCardId))
                {
                    _resourceMgr.LoadChoiceBraveCardMesh();

                    var meshFilters = CardTemplate.CardNormalTemp.GetComponentsInChildren<MeshFilter>();
                    meshFilters[0].sharedMesh = _resourceMgr.GetChoiceBraveCardMesh(false);
                    meshFilters[1].sharedMesh = _resourceMgr.GetChoiceBraveCardMesh(true);
                }

                var baseMaterial = _resourceMgr.GetRerityMaterial(true, true, cardParameter.Rarity, CardMaster.IsChoiceBraveCardCheck(cardParameter.BaseCardId));
                SetupMaterialSelfShader(baseMaterial);

                var materials = new[]
                {
                    baseMaterial, cardMaterial, CardCreatorBase.GetSharedClassIconMaterial(cardParameter.Clan)
                };

                var cardLods = lodGroup.GetLODs();
                for (var i = 0; i < cardLods.Length; i++)
                {
                    cardLods[i].renderers[0].sharedMaterials = materials;
                }
            }));
            return vfxPlayer;
        }

        public override VfxBase UnloadResource()
        {
            return base.UnloadResource();
        }

        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false)
        {
            // The base update receives neither isRecovery nor useNormalCost; both are handled
            // below.
            base.UpdateParameterView(offence, life, cost, name, isOnField);

            // On recovery, the hand cost label is set straight to the raw cost before UpdateCost
            // works out the displayed cost list.
            if (isRecovery)
            {
                _handParameter._costLabel.text = cost.ToString();
            }

            // 呪文はコストと固定上昇を1つのラベルに表示しているため、
            // ここでは固定上昇を除いた値を渡す
            UpdateCost(GetUseCostList(cost, useNormalCost));
        }

        public override void UpdateOffence(int offence)
        {
            // なにもしない
        }

        public override void UpdateLife(int life)
        {
            // なにもしない
        }

        protected override InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo)
        {
            return new NullInPlayCardFrameEffectControl();
        }
    }
}
