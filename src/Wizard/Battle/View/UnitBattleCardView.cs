/*
 * Battle view for a unit card. It loads the unit card material, the normal and evolved attack
 * effects, the first evolve sound bank and every evolve skill effect, and on unload it drops the
 * effect references again. GetResourcePathes lists the same assets for a separate preload step and
 * returns only the material assignment, while LoadResource starts all the loads itself in
 * parallel. Attack and life values are written to both the in-play and normal label templates. A
 * marker showing that a player unit has finished attacking is created once and then only shown or
 * hidden.
 */
using System;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;
using Object = UnityEngine.Object;

namespace Wizard.Battle.View
{
    public class UnitBattleCardView : BattleCardView
    {
        public UnitBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
        }

        public override void InitializeVoiceInfo(int cardID)
        {
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle(CardInfo.CardId);
        }

        public override VfxBase LoadResource()
        {
            var vfx = base.LoadResource();

            // All loads start together. The material is applied inside the LoadAsset callback
            // rather than as a separate step.
            var vfxPlayer = ParallelVfxPlayer.Create();
            vfxPlayer.Register(vfx);

            var cardParameter = CardInfo.BaseParameter;
            var cardMaster = CardMaster.GetInstanceForBattle();
            var loadMaterialVfx = _resourceMgr.LoadAsset(cardMaster.GetCardParameterFromId(cardParameter.NormalCardId).ResourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, () =>
            {
                var battleManager = BattleManagerBase.GetIns();
                // In a virtual enemy turn the card object can be missing, and the material is then
                // not applied.
                if (battleManager.IsVirtualBattleEnemyTurn && GameObject == null)
                {
                    return;
                }
                var cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(
                    cardParameter.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, false, false,
                    CardBasePrm.CharaType.NORMAL);
                CardShaderDefine.ReplaceShader(cardMaterial);
                UnitCardCreator.SetupUnitCardMaterialToCardMesh(
                    GameObject.transform.Find("CardObj"), cardParameter, cardMaterial);
            });
            vfxPlayer.Register(loadMaterialVfx);
            // Both the normal (false) and evolved (true) attack effects are loaded, each with its
            // own sound.
            vfxPlayer.Register(LoadAttackEffect(cardParameter.AtkEffectParameter, false));
            vfxPlayer.Register(LoadAttackEffect(cardParameter.AtkEffectParameter, true));

            // Only the first evolve sound path is loaded, as an ".acb" file under "s/".
            if (cardParameter.EvolSePath.Length != 0)
                vfxPlayer.Register(_resourceMgr.LoadAsset("s/" + cardParameter.EvolSePath[0] + ".acb"));
            // EvoSkillSe is read at the same index. It needs at least as many entries as
            // EvoSkillEffectPath, or this throws IndexOutOfRangeException.
            for (var i = 0; i < cardParameter.EvoSkillEffectPath.Length; i++)
            {
                var effectId = cardParameter.EvoSkillEffectPath[i];
                var activateEvolveEffectResourceName = effectId.GetAssetTypePath(Cute.ResourcesManager.AssetLoadPathType.Effect2D, true);
                var evolveSkillSe = cardParameter.EvoSkillSe[i];
                var effectVfx = _resourceMgr.LoadEffectBattle(activateEvolveEffectResourceName, effectId, evolveSkillSe);
                vfxPlayer.Register(effectVfx);
            }

            return vfxPlayer;
        }

        /// <summary>
        /// Resolves the effect id for the normal or evolved form, turns it into an Effect2D asset
        /// path and loads it with the matching sound. UnloadResource later releases the same id.
        /// </summary>
        public VfxBase LoadAttackEffect(CardParameter.AttackEffectParameter attackEffectParameter, bool isEvolve)
        {
            var id = attackEffectParameter.GetEffectPath(isEvolve);
            var name = id.GetAssetTypePath(Cute.ResourcesManager.AssetLoadPathType.Effect2D, true);
            return _resourceMgr.LoadEffectBattle(name, id, attackEffectParameter.GetSe(isEvolve));
        }

        public override VfxBase GetResourcePathes(List<BattleManagerBase.ResourceInfo> resourceInfos)
        {
            base.GetResourcePathes(resourceInfos);

            var cardParameter = CardInfo.BaseParameter;
            // Adds the unit material path, taken from the normal form's ResourceCardId, to the
            // preload list. The returned player only applies that material.
            resourceInfos.Add(new BattleManagerBase.ResourceInfo(CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardParameter.NormalCardId).ResourceCardId.ToString().GetAssetTypePath(Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial)));

            var vfxPlayer = ParallelVfxPlayer.Create();
            // Exits if the card object has been destroyed by the time the step runs.
            vfxPlayer.Register(InstantVfx.Create(() =>
            {
                if (GameObject == null)
                {
                    return;
                }
                var cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(
                    cardParameter.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, false, false,
                    CardBasePrm.CharaType.NORMAL);
                CardShaderDefine.ReplaceShader(cardMaterial);

                UnitCardCreator.SetupUnitCardMaterialToCardMesh(
                    GameObject.transform.Find("CardObj"), cardParameter, cardMaterial);
            }));

            // Effect entries carry the raw effect id and sound and are flagged
            // IsEffectBattleInfoDictionary. LoadResource, by contrast, passes an Effect2D asset
            // path.
            resourceInfos.Add(new BattleManagerBase.ResourceInfo(
                cardParameter.AtkEffectParameter.GetEffectPath(false),
                cardParameter.AtkEffectParameter.GetSe(false))
            { IsEffectBattleInfoDictionary = true });

            resourceInfos.Add(new BattleManagerBase.ResourceInfo(
                cardParameter.AtkEffectParameter.GetEffectPath(true),
                cardParameter.AtkEffectParameter.GetSe(true))
            { IsEffectBattleInfoDictionary = true });

            if (cardParameter.EvolSePath.Length != 0)
                resourceInfos.Add(new BattleManagerBase.ResourceInfo("s/" + cardParameter.EvolSePath[0] + ".acb"));
            for (var i = 0; i < cardParameter.EvoSkillEffectPath.Length; i++)
            {
                resourceInfos.Add(new BattleManagerBase.ResourceInfo(cardParameter.EvoSkillEffectPath[i],
                    cardParameter.EvoSkillSe[i])
                { IsEffectBattleInfoDictionary = true });
            }
            return vfxPlayer;
        }

        public override VfxBase UnloadResource()
        {
            var vfx = base.UnloadResource();

            // If nothing was loaded there are no effect references to drop, so only the base vfx
            // is returned.
            if (!IsLoadResorces)
            {
                return vfx;
            }

            var vfxPlayer = ParallelVfxPlayer.Create();
            vfxPlayer.Register(vfx);

            var cardParameter = CardInfo.BaseParameter;
            // Releases one reference for each effect LoadResource loaded: the normal attack
            // effect, the evolved attack effect and every evolve skill effect.
            var atkEffectVfx =
                _resourceMgr.DecrementEffectBattleRefCount(
                    cardParameter.AtkEffectParameter.GetEffectPath(false));
            vfxPlayer.Register(atkEffectVfx);
            var atkEffectEvoVfx =
                _resourceMgr.DecrementEffectBattleRefCount(
                    cardParameter.AtkEffectParameter.GetEffectPath(true));
            vfxPlayer.Register(atkEffectEvoVfx);
            for (int i = 0; i < cardParameter.EvoSkillEffectPath.Length; i++)
            {
                string effName = cardParameter.EvoSkillEffectPath[i];
                var evoEffVfx =
                    _resourceMgr.DecrementEffectBattleRefCount(effName);
                vfxPlayer.Register(evoEffVfx);
            }

            return vfxPlayer;
        }

        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false)
        {
            base.UpdateParameterView(offence, life, cost, name, isOnField);

            // On recovery, the hand labels take the raw values directly, in addition to the
            // template updates below.
            if (isRecovery)
            {
                _handParameter._attackLabel.text = offence.ToString();
                _handParameter._lifeLabel.text = life.ToString();
                _handParameter._costLabel.text = cost.ToString();
            }

            UpdateOffence(offence);
            UpdateLife(life);
            UpdateCost(GetUseCostList(cost, useNormalCost));
        }

        public override void UpdateOffence(int offence)
        {
            // The in-play and normal templates always show the same value; UpdateLife does the
            // same for life.
            CardTemplate.AtkLabelTemp.text = offence.ToString();
            CardTemplate.NormalAtkLabelTemp.text = offence.ToString();
        }

        public override void UpdateLife(int life)
        {
            CardTemplate.LifeLabelTemp.text = life.ToString();
            CardTemplate.NormalLifeLabelTemp.text = life.ToString();
        }

        public void InitOffenseViewAnim()
        {
            // Only InitAnim is called. The vfx is never registered or played, and it is built from
            // the current attack and the base attack.
            var vfx = new RefreshAttackVfx(this, CardInfo.Atk, CardInfo.BaseParameter.Atk, false);
            vfx.InitAnim();
        }

        public void InitLifeViewAnim()
        {
            // Same as InitOffenseViewAnim, for life, using the current, max and base life.
            var vfx = new RefreshHealthVfx(this, CardInfo.Life, CardInfo.MaxLife, CardInfo.BaseParameter.Life,
                false);
            vfx.InitAnim();
        }

        public override void SetTillingAndOffset(Vector2 tilling, Vector2 offset)
        {
            var tran = GameObject.transform.Find("CardObj");
            var normalMesh = tran.transform.Find("NormalField").GetComponent<MeshRenderer>();
            var evolMesh = tran.transform.Find("EvolField").GetComponent<MeshRenderer>();
            // Changes material slot 1 on both the normal and evolved field meshes.
            // Renderer.materials gives per-renderer instances, so other renderers sharing the
            // material keep their values.
            normalMesh.materials[1].mainTextureScale = tilling;
            normalMesh.materials[1].mainTextureOffset = offset;
            evolMesh.materials[1].mainTextureScale = tilling;
            evolMesh.materials[1].mainTextureOffset = offset;
        }

        /// <summary>
        ///     ユニットのプレイヤーに攻撃終了しているマーカーを出す演出
        /// </summary>
        public override VfxBase ShowAttackFinished()
        {
            // Enemy units never get the marker; they receive an empty vfx.
            if (!CardInfo.IsPlayer)
            {
                return NullVfx.GetInstance();
            }
            return InstantVfx.Create(() =>
            {
                // The marker prefab is loaded and instantiated only on the first call, attached
                // under this card, and reused by later calls. HideAttackFinished only deactivates
                // it.
                if (_attackFinished == null)
                {
                    var atlasList = new List<GameObject>();
                    GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/AttackFinished");
                    _attackFinished = Object.Instantiate(
                        GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/AttackFinished"));
                    atlasList.Add(_attackFinished);
                    UIManager.GetInstance().AttachAtlas(atlasList);
                    AttachChild("AttackFinished", _attackFinished, false);
                    // Offset by -0.1 on z, with no rotation and unit scale.
                    _attackFinished.transform.localPosition = new Vector3(0f, 0f, -0.1f);
                    _attackFinished.transform.localEulerAngles = Vector3.zero;
                    _attackFinished.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                _attackFinished.SetActive(true);
            });
        }

        /// <summary>
        ///     ユニットのプレイヤーに攻撃終了しているマーカーを出す演出
        /// </summary>
        public override VfxBase ShowAttackFinished(SkillBase skill)
        {
            // 敵は表示はしない
            if (!CardInfo.IsPlayer)
            {
                return NullVfx.GetInstance();
            }

            // SelectCompleteFlag is read when the vfx runs, not when this method is called.
            return InstantVfx.Create(() =>
            {
                // スキル選択が完了していば表示はしない
                if (skill.SelectCompleteFlag)
                {
                    return;
                }
                if (_attackFinished == null)
                {
                    var atlasList = new List<GameObject>();
                    GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/AttackFinished");
                    _attackFinished = Object.Instantiate(
                        GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/AttackFinished"));
                    atlasList.Add(_attackFinished);
                    UIManager.GetInstance().AttachAtlas(atlasList);
                    AttachChild("AttackFinished", _attackFinished, false);
                    _attackFinished.transform.localPosition = new Vector3(0f, 0f, -0.1f);
                    _attackFinished.transform.localEulerAngles = Vector3.zero;
                    _attackFinished.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                _attackFinished.SetActive(true);
            });
        }

        /// <summary>
        ///     ユニットが攻撃完了しているマーカーを消す演出
        /// </summary>
        public override void HideAttackFinished()
        {
            // Does nothing if the marker was never created.
            if (_attackFinished != null)
            {
                _attackFinished.SetActive(false);
            }
        }

        public override VfxBase ResetCardView(CardParameter baseParameter)
        {
            // Restores cost, attack and life labels to the base parameter values, with white text
            // and the default frame shadow colors, then lets the base reset the rest.
            UpdateCostWithoutFixedUse(baseParameter.Cost);
            UpdateOffence(baseParameter.Atk);
            CardTemplate.AtkLabelTemp.color = Color.white;
            CardTemplate.NormalAtkLabelTemp.color = Color.white;
            //フレームの影の色
            CardTemplate.AtkLabelTemp.effectColor = Global.CARD_LABEL_FRAME_ATTACK_COLOR;
            CardTemplate.NormalAtkLabelTemp.effectColor = Global.CARD_LABEL_FRAME_ATTACK_COLOR;
            UpdateLife(baseParameter.Life);
            CardTemplate.LifeLabelTemp.color = Color.white;
            CardTemplate.NormalLifeLabelTemp.color = Color.white;
            //フレームの影の色
            CardTemplate.LifeLabelTemp.effectColor = Global.CARD_LABEL_FRAME_HEALTH_COLOR;
            CardTemplate.NormalLifeLabelTemp.effectColor = Global.CARD_LABEL_FRAME_HEALTH_COLOR;

            return base.ResetCardView(baseParameter);
        }

        protected override InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo)
        {
            // CardTemplate is passed as a lambda, so the control reads it when needed rather than
            // once at construction.
            return new UnitInPlayCardFrameEffectControl(() => CardTemplate,
                buildInfo._getIsAbleToAttack, buildInfo._getIsUnableToAttackClass);
        }

        public override void SetNormalLabelEnable(bool isEnable)
        {
            base.SetNormalLabelEnable(isEnable);
            CardTemplate.NormalAtkLabelTemp.enabled = isEnable;
            CardTemplate.NormalLifeLabelTemp.enabled = isEnable;
        }
    }
}
