/*
 * Holds the view side of one battle card. A BuildInfo supplies the card's GameObject, read-only
 * card and player info, a resource manager and several Func callbacks, which are queried on demand
 * rather than copied into local state. The resource methods add summon and skill effect loads,
 * unloads or path records to a ParallelVfxPlayer, and the choice-transform variants create
 * transformed cards to gather their resources as well. Children attached under the card wrap
 * object are tracked in a name dictionary plus a reserve list. The hand parameter panel is built
 * the first time hand info is shown, and the cost view strategy can be swapped afterwards. Many
 * methods return VfxBase so callers can sequence visual work, with NullVfx meaning nothing to do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CriWare;
// using BattleCardFrameEffectExpansions; // (no such namespace; nothing here used it)
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    using Debug = UnityEngine.Debug;
    public partial class BattleCardView : IBattleCardView
    {
        #region スマートフォン用定数
        /// <summary>
        /// Local pose given to the hand parameter panel in CreateHandParameter, set after
        /// AttachChild has parented it under the card wrap object.
        /// </summary>
        static readonly Vector3 HANDPARAMETER_POS = new Vector3 (-27.65f, 18.7f, -0.1f);
        static readonly Quaternion HANDPARAMETER_ROT = Quaternion.identity;
        static readonly Vector3 HANDPARAMETER_SCALE = new Vector3 (0.35f, 0.35f, 0.35f);
        #endregion
        //-- static const
        public static readonly Vector3 LABEL_SCALE_DEFAULT = new Vector3 (0.07f, 0.07f, 0.07f);

        //-- constants
        protected readonly IBattleResourceMgr _resourceMgr;

        //-- fields
        private CardTemplate _cardTemplate;

        public const string SPELL_BOOST_COUNT_OBJECT_NAME = "SpellBoostCount";

        /// <summary>
        /// Callbacks copied from BuildInfo and run each time they are read, so results follow the
        /// card's current state. Touchable and movable drive UpdateMovability, and the fixed-use
        /// and action-card callbacks go to the cost view in CreateHandCostView.
        /// </summary>
        private Func<bool> GetIsTouchable;
        private Func<bool> GetIsMovable;
        private Func<int, bool> GetIsFixedUseEnable;
        private Func<bool> GetIsActionCard;

        /// <summary>
        /// Names reserved for a child that is not attached yet. ReserveAttachChild adds a name only
        /// once, and AttachChild or DetachChild removes it.
        /// </summary>
        readonly List<string> _attachReserveList = new List<string>();

        //-- properties
        public bool playVoiceOnDeath { get; set; }
        /// <summary>
        /// When true, UpdateMovability hides the can-play effect even if the card is touchable and
        /// movable.
        /// </summary>
        public bool areArrowsForcedOff { get; set; }
        public bool isHiddenFromHandView { get; set; }
        public bool isHiddenFromInPlayView { get; set; }
        public bool isHideFrameEffect { get; set; }
        /// <summary>
        /// Play-queue flags. CreateHandCostView reads _isCardQueuedToBePlayed through a lambda, so
        /// the cost view sees later changes. ResetPlayQueueFlags clears both.
        /// </summary>
        public bool _hasCardEnteredPlayQueue { get; set; }
        public bool _isCardQueuedToBePlayed { get; set; }
        public AttackTargetSelectInfo _attackTargetSelectInfo { get; set; }
        /// <summary>
        /// Set by LoadResource or GetResourcePathes. UnloadResource returns NullVfx while it is
        /// false, so reference counts are only decremented after one of those has run.
        /// </summary>
        public bool IsLoadResorces { get; private set; }

        /// <summary>
        /// get only
        /// </summary>
        public IReadOnlyBattleCardInfo CardInfo { get; private set; }

        /// <summary>
        /// カード情報に紐づくプレイヤー情報
        /// </summary>
        public BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; private set; }

        /// <summary>
        /// This is voice data.
        /// </summary>
        public IReadOnlyVoiceInfo VoiceInfo { get; protected set; }

        public virtual GameObject GameObject { get; protected set; }

        /// <summary>
        /// カードはGameObjectという名前の親オブジェクトを持っており、
        /// それはすべてのカードで共通である。
        /// カードの情報はCardWrapObject配下にいる子を見よ。
        /// こうするとこのオブジェクトだけをシールドで隠すみたいな処理が簡単に行える。
        /// </summary>
        public GameObject CardWrapObject
        {
            get
            {
                // Yields null instead of throwing when no CardTemplate component can be found.
                return CardTemplate == null ? null : CardTemplate.CardWrapObjTemp;
            }
        }

		public Transform Transform
		{
			get => GameObject.transform;
		}

        /// <summary>
        /// ゲームオブジェクトを受け取ったタイミングで初めて作成する。
        /// </summary>
        public CardTemplate CardTemplate
        {
            get
            {
                // Caches the CardTemplate component on first successful lookup. While GameObject
                // is null, or the component is missing, the cache stays null and the lookup is
                // retried on the next access.
                if(_cardTemplate == null && GameObject != null)
                    _cardTemplate = GameObject.GetComponent<CardTemplate>();
                return _cardTemplate;
            }
        }

        public BoxCollider Collider
        {
            get
            {
                // Needs CardTemplate to be non-null, so GameObject must hold a CardTemplate
                // component.
                return CardTemplate.Collider;
            }
        }

        public BattleCardIconAnimations BattleCardIconAnimations { get; protected set; }

        public Func<bool> GetIsOnMove { get; protected set; }

        public bool IsNullView
        {
            get
            {
                // True when this view is bound to the shared dummy object from
                // VirtualCardDummyGameObject rather than to a card object of its own.
                return GameObject == VirtualCardDummyGameObject.GetInstance();
            }
        }

        /// <summary>
        /// The forecast icon move to local position when player inspecting card in hand.
        /// </summary>
        public virtual Vector3 ForecastIconPosition
        {
            get
            {
                // Base values are zero offset and unit scale, so the forecast icon stays where it
                // is unless a subclass overrides these.
                return Vector3.zero;
            }
        }

        public virtual Vector3 ForecastIconScale
        {
            get
            {
                return Vector3.one;
            }
        }
		
		public virtual float OriginalRootYPosition
		{
			get
			{
				return Global.CARD_BASE_POS.y;
			}
		}

        /// <summary>
        /// This changes two sides card.(Evol <-> normal)[true: normal view, false: evol view]
        /// ユニットカードであれば、フィールドに出たときどちらの見た目であるか
        /// </summary>
        public virtual bool InPlayModelActive
        {
            get
            {
                // The getter uses activeInHierarchy, so it also returns false when a parent is
                // inactive. The setter only changes NormalField's own flag, so after setting true
                // the getter can still report false.
                return GameObject.transform.Find("CardObj").Find("NormalField").gameObject.activeInHierarchy;
            }
            set
            {
                GameObject.transform.Find("CardObj").Find("NormalField").gameObject.SetActive(value);
            }
        }

        public BattleCamera m_BattleCamera { get; protected set; }
        public BackGroundBase m_BackGround { get; protected set; }

        public GameObject _handParameterInfo { get; protected set; }
        public GameObject _attackFinished { get; protected set; }
        /// <summary>
        /// Maps attach names to child objects. It is created by InitializeAttachedObjectDictionary
        /// at the end of the constructor. The methods below check it for null because an override
        /// of that method might not assign it.
        /// </summary>
        Dictionary<string, GameObject> _attachedObjectDictionary;

        /// <summary>
        /// カードのボイス用
        /// </summary>
        private CriAtomSource m_criAtomSource;

        /// <summary>
        /// Stays null until CreateHandParameter runs, which happens on the first ShowHandCardInfo
        /// that creates the panel. Users such as SetParameterIconEnable check for null first.
        /// </summary>
        protected HandParameter _handParameter;

        public HandParameter HandParam => _handParameter;

        public Coroutine _inPlayRearrangeCoroutine { get; set; }

        public InPlayCardFrameEffectControl _inPlayFrameEffect { get; set; }
        public HandCardFrameEffectControl HandFrameEffect { get; private set; }

        /// <summary>
        /// プレイ待機キューに入るまでの待機コルーチン
        /// </summary>
        public Coroutine _waitUntilCardIsInQueueCoroutine { get; set; }

        /// <summary>
        /// The strategy object that draws the hand cost, and the type it was built for.
        /// UpdateCostViewStrategy compares the wanted type against _currentCostViewType to decide
        /// whether to rebuild.
        /// </summary>
        IHandCostView _costViewStrategy;
        HandCostViewType _currentCostViewType;

        /// <summary>
        /// Fields are copied from buildInfo first, because SetupVoiceObject adds a component to
        /// GameObject and later steps read CardInfo. CreateAttackTargetSelectInfo,
        /// InitializeVoiceInfo and InitializeAttachedObjectDictionary are virtual. An override
        /// therefore runs before a subclass constructor body has set that subclass's own fields.
        /// </summary>
        public BattleCardView (BuildInfo buildInfo)
        {
            _resourceMgr = buildInfo.resourceMgr;
            CardInfo = buildInfo.cardInfo;
            PlayerInfoPair = buildInfo._playerInfoPair;
            GameObject = buildInfo.gameObject;
            // Cleared so the CardTemplate getter fetches the component from this GameObject on
            // first use.
            _cardTemplate = null;
            GetIsTouchable = buildInfo.getIsTouchable;
            GetIsMovable = buildInfo.getIsMovable;
            GetIsOnMove = buildInfo.getIsOnMove;
            GetIsFixedUseEnable = buildInfo.getIsFixedUseEnable;
            GetIsActionCard = buildInfo.getIsActionCard;
            m_BattleCamera = buildInfo.battleCamera;
            m_BackGround = buildInfo.backGround;

            SetupVoiceObject ();

            HandFrameEffect = new HandCardFrameEffectControl (buildInfo.getHandCardFrameEffectType);
            _inPlayFrameEffect = CreateInPlayCardFrameEffectControl (buildInfo);

            // Starts as Simple whatever the fixed-use setting is. ShowHandCardInfo calls
            // UpdateCostViewStrategy, which switches to FixedUse once the hand panel exists and
            // the conditions hold.
            _currentCostViewType = HandCostViewType.Simple;
            _costViewStrategy = CreateHandCostView (_currentCostViewType);

            playVoiceOnDeath = false;
            areArrowsForcedOff = false;
            isHiddenFromHandView = false;

            _hasCardEnteredPlayQueue = false;
            _isCardQueuedToBePlayed = false;
			
            _attackTargetSelectInfo = CreateAttackTargetSelectInfo ();
            InitializeVoiceInfo (buildInfo.cardInfo.CardId);
            InitializeAttachedObjectDictionary ();
        }

        public virtual void InitializeAttachedObjectDictionary ()
        {
            _attachedObjectDictionary = new Dictionary<string, GameObject> ();
        }

        public virtual void InitializeVoiceInfo (int cardID)
        {
            // The lookup goes through CardVoiceInfoCache with the id read from CardInfo.
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle (CardInfo.CardId);
        }
        //-- public function
        public virtual void SetupIconAnimations (BattleCardBase card, SkillCollectionBase skills)
        {
            // Adds the icon animation component to the card's own GameObject. AddBattleCardIcon
            // and DeleteBattleCardIcon use it directly, so this must run before those vfx execute.
            this.BattleCardIconAnimations = GameObject.AddComponent<BattleCardIconAnimations> ();
            this.BattleCardIconAnimations.Initialize (card, skills);
        }

        public virtual VfxBase LoadResource ()
        {
            // Every load below is registered into one ParallelVfxPlayer, and the caller plays them
            // together.
            var vfxs = ParallelVfxPlayer.Create ();

            CardParameter param = CardInfo.BaseParameter;

            //-- Summon
            if (!PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.SHOW_BATTLE_EFFECT)) {
                // 召喚エフェクト
                string summonEffectPath = param.SummonEffectPath;
                // The raw path is turned into an Effect2D asset path. Both forms go to
                // LoadEffectBattle, and the raw form is the key UnloadResource later decrements.
                string summonEffectResourcePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath (summonEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D);
                string summonSoundResourcePath = param.SummonSePath;

                var effectLoadVfx = _resourceMgr.LoadEffectBattle (summonEffectResourcePath, summonEffectPath, summonSoundResourcePath);
                vfxs.Register(effectLoadVfx);
            }

            // Skill effects pair with sounds by index: the i-th effect path uses SkillSe's i-th
            // entry. SkillSe needs at least as many entries as SkillEffectPath, or ElementAt
            // throws ArgumentOutOfRangeException.
            for (int i = 0; i < param.SkillEffectPath.Count(); i++) {
                // スキルエフェクト
                string skillEffectPath = param.SkillEffectPath.ElementAt (i);
                string skillEffectResourcePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath (skillEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D);
                string soundPathKey = param.SkillSe.ElementAt (i);

                var effectLoadVfx = _resourceMgr.LoadEffectBattle (skillEffectResourcePath, skillEffectPath, soundPathKey);
                vfxs.Register(effectLoadVfx);
            }

            IsLoadResorces = true;

            return vfxs;
        }

        /// <summary>
        /// Applies the same selection as LoadResource but loads nothing. It appends ResourceInfo
        /// entries to the caller's list, flagged IsEffectBattleInfoDictionary, and returns NullVfx.
        /// For example, with the preference off and two skill effects, three entries are added.
        /// IsLoadResorces is still set, so UnloadResource will later decrement these keys.
        /// </summary>
        public virtual VfxBase GetResourcePathes (List<BattleManagerBase.ResourceInfo> resourceInfos)
        {
            CardParameter param = CardInfo.BaseParameter;

            //-- Summon
            if (!PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.SHOW_BATTLE_EFFECT)) {
                // 召喚エフェクト
                BattleManagerBase.ResourceInfo resourceInfo = new BattleManagerBase.ResourceInfo(param.SummonEffectPath, param.SummonSePath);
                resourceInfo.IsEffectBattleInfoDictionary = true;
                resourceInfos.Add (resourceInfo);
            }
		
            for (int i = 0; i < param.SkillEffectPath.Count(); i++) {
                // スキルエフェクト
                BattleManagerBase.ResourceInfo resourceInfo = new BattleManagerBase.ResourceInfo(param.SkillEffectPath.ElementAt(i), param.SkillSe.ElementAt(i));
                resourceInfo.IsEffectBattleInfoDictionary = true;
                resourceInfos.Add (resourceInfo);
            }

            IsLoadResorces = true;

            return NullVfx.GetInstance();
        }

        /// <summary>
        /// For each choice skill, creates the card each selectable option would transform into and
        /// loads that card's resources. The load is skipped when the created card has the same
        /// CardId as this one. For example, options with ids A (this card) and B register only B's
        /// LoadResource.
        /// </summary>
        public virtual VfxBase LoadChoiceTransformCardsResources(BattleCardBase card)
        {
            var vfxLoaders = ParallelVfxPlayer.Create();

            // 選択可能なスキルを取得
            IEnumerable<SkillBase> skills = card.Skills.Where(x => x.IsChoiceType || x is Skill_choice);
            foreach (var x in skills)
            {
                BattlePlayerBase selfPlayer = x.SkillPrm.selfBattlePlayer;
                BattlePlayerBase oppPlayer = x.SkillPrm.opponentBattlePlayer;
                BattlePlayerReadOnlyInfoPair playerPair = new BattlePlayerReadOnlyInfoPair(selfPlayer, oppPlayer);
                // The player pair is built from the skill's own self and opponent players, not
                // from this view's PlayerInfoPair.
                var selectCards = x.GetSelectableCards(playerPair, new SkillConditionCheckerOption(), false, null);
                foreach(BattleCardBase card_ in selectCards)
                {
                    BattleCardBase viewCard = card.SelfBattlePlayer.BattleMgr.CreateTransformCardRegisterVfx(card,//変更前カード
                                                card_.CardId,//変更後カード
                                                card.IsPlayer, 
                                                null,
                                                false,
                                                false);

                    if(viewCard.CardId != card.CardId)
                    {
                        vfxLoaders.Register(viewCard.LoadResource());
                    }
                }
            }

            return vfxLoaders;
        }

        /// <summary>
        /// Same walk as LoadChoiceTransformCardsResources, but it records paths for every
        /// selectable card without comparing ids. It passes isRecoveryFinish and true to
        /// CreateTransformCardRegisterVfx. The useful output is what resourceInfos gains; each
        /// registered vfx is what that view's GetResourcePathes returns, which is NullVfx in this
        /// class.
        /// </summary>
        public virtual VfxBase GetChoiceTransformCardsResourcePathes(BattleCardBase card, List<BattleManagerBase.ResourceInfo> resourceInfos, bool isRecoveryFinish = false)
        {
            var vfxLoaders = ParallelVfxPlayer.Create();

            // 選択可能なスキルを取得
            List<SkillBase> skills = card.NormalSkills.Where(x => x.IsChoiceType).ToList();
            // Normal skills come first, then evolution skills, so resource entries are appended in
            // that order.
            skills.AddRange(card.EvolutionSkills.Where(x => x.IsChoiceType).ToList());

            for(int i = 0; i < skills.Count; i++)
            {
                List<BattleCardBase> selectCards = skills[i].GetSelectableCards(
                        new BattlePlayerReadOnlyInfoPair(skills[i].SkillPrm.selfBattlePlayer, skills[i].SkillPrm.opponentBattlePlayer),
                        new SkillConditionCheckerOption(), false, null).ToList();

                for(int j = 0; j < selectCards.Count; j++)
                {
                    BattleCardBase viewCard = card.SelfBattlePlayer.BattleMgr.CreateTransformCardRegisterVfx(card,//変更前カード
                                                selectCards[j].CardId,//変更後カード
                                                card.IsPlayer, 
                                                null,
                                                isRecoveryFinish,
                                                true);

                    vfxLoaders.Register (viewCard.BattleCardView.GetResourcePathes (resourceInfos));
                }
            }

            return vfxLoaders;
        }

        public virtual void ResetTemplate ()
        {
            // Puts both stat labels back to LABEL_SCALE_DEFAULT after something has scaled them.
            CardTemplate.LifeLabelTemp.gameObject.transform.localScale = BattleCardView.LABEL_SCALE_DEFAULT;

            CardTemplate.AtkLabelTemp.gameObject.transform.localScale = BattleCardView.LABEL_SCALE_DEFAULT;
        }

        public bool HasChild (string objectName)
        {
            // False when the dictionary was never created.
            return _attachedObjectDictionary != null && _attachedObjectDictionary.ContainsKey (objectName);
        }

        public GameObject GetChild (string objectName)
        {
            if (_attachedObjectDictionary != null && _attachedObjectDictionary.Count > 0 && _attachedObjectDictionary.ContainsKey (objectName)) {
                return _attachedObjectDictionary [objectName];
            } else {
                return null;
            }
        }

        /// <summary>
        /// When the name is already attached, the call returns without touching the new object
        /// unless isDestoryEarlierAttached is true. In that case the old child is detached and
        /// destroyed first.
        /// </summary>
        public void AttachChild (string objectName, GameObject gameObject, bool isDestoryEarlierAttached = false)
        {
            if (HasChild (objectName)) {
                if (isDestoryEarlierAttached) {
                    DestroyChild (objectName);
                } else {
                    return;
                }
            }

            // A pending reservation for this name is satisfied by attaching, so it is cleared.
            if (HasReservedAttachChild (objectName)) {
                _attachReserveList.Remove (objectName);
            }

            // Setting transform.parent keeps the world pose in Unity. Saving local position and
            // scale and writing them back makes the object keep its local offsets relative to the
            // wrap object. For example, a child at local (0, 2, 0) is still at (0, 2, 0) under the
            // card.
            Vector3 loc = gameObject.transform.localPosition;
            Vector3 scl = gameObject.transform.localScale;

            CardTemplate cardTemplate = GameObject.GetComponent<CardTemplate> ();
            // Parenting under CardWrapObjTemp, not the root, lets attached objects be hidden
            // together with the card wrap.
            gameObject.transform.parent = cardTemplate.CardWrapObjTemp.transform;
            gameObject.transform.localPosition = loc;
            gameObject.transform.localScale = scl;

            // 辞書にいれて、子供の文字列を探しやすくしているだけの行
            if (_attachedObjectDictionary != null) {
                _attachedObjectDictionary.Add (objectName, gameObject);
            }
        }

        /// <summary>
        /// Reserved names let callers check with HasReservedAttachChild that an attach is pending
        /// before the object exists.
        /// </summary>
        public void ReserveAttachChild (string objectName)
        {
            if (!HasReservedAttachChild (objectName)) {
                _attachReserveList.Add (objectName);
            }
        }

        public bool HasReservedAttachChild (string objectName)
        {
            return _attachReserveList.Any (c => (c == objectName));
        }

        /// <summary>
        /// Clears any reservation for the name even when nothing is attached. A found child is
        /// moved to the scene root and forgotten. Null is returned when the dictionary is missing
        /// or the name is unknown.
        /// </summary>
        public GameObject DetachChild (string objectName)
        {
            if (HasReservedAttachChild (objectName)) {
                _attachReserveList.Remove (objectName);
            }

            if (_attachedObjectDictionary == null) {
                return null;
            }
				
            if (HasChild (objectName) == false) {
                return null;
            }

            GameObject detachedObject = _attachedObjectDictionary [objectName];
            detachedObject.transform.parent = null;
            _attachedObjectDictionary.Remove (objectName);
            return detachedObject;
        }

        public void DestroyChild (string objectName)
        {
            GameObject child = DetachChild (objectName);
            if (child != null) {
                // UnityEngine.Object.Destroy defers the actual destruction to the end of the
                // current frame.
                UnityEngine.Object.Destroy (child);
            }
        }

        public virtual VfxBase UnloadResource ()
        {
            // Nothing was loaded through this view, so there are no reference counts to release.
            if (IsLoadResorces == false) {
                return NullVfx.GetInstance();
            }

            var vfxLoader = ParallelVfxPlayer.Create ();

            CardParameter param = CardInfo.BaseParameter;

            // 召喚エフェクト
            if (!PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.SHOW_BATTLE_EFFECT)) {
                // Decrements use the raw SummonEffectPath and SkillEffectPath strings, the same
                // keys LoadResource passed as the second argument to LoadEffectBattle.
                VfxBase unloader = _resourceMgr.DecrementEffectBattleRefCount(param.SummonEffectPath);
                vfxLoader.Register (unloader);
            }

            // スキルエフェクト
            for (int i = 0; i < param.SkillEffectPath.Count(); i++) {
                string skPathKey = param.SkillEffectPath.ElementAt (i);
                VfxBase unloader = _resourceMgr.DecrementEffectBattleRefCount(skPathKey);
                vfxLoader.Register (unloader);
            }

            return vfxLoader;
        }

        /// <summary>
        /// Updates the movability（移動可能オブジェクトかどうか）.
        /// 配置スペルがフィールドに置かれた場合の可動性判定もここ。
        /// </summary>
        public virtual void UpdateMovability ()
        {
            // While an admin is watching, an opponent card whose frame effect is hidden keeps its
            // current state untouched.
            if (GameMgr.GetIns ().IsAdminWatch && isHideFrameEffect && (!CardInfo.IsPlayer))
                return;

            // ターンが終了している場合はハンドカードをアニメーションさせない
            // リプレイの場合についてはターンが終了していてもハンドカードをアニメーションさせない
            if (BattleManagerBase.GetIns ().IsTurnEnd || GameMgr.GetIns ().IsNewReplayBattle) {
                return;
			}

            // タッチ可能状態である場合
            if (GetIsTouchable () && !areArrowsForcedOff) {
                // 移動可能である場合
                if (GetIsMovable ()) {
                    ShowCanPlayEffect ();
                } else {
                    HideCanPlayEffect ();
                }
            } else {
                HideCanPlayEffect ();
            }
        }

        void ShowCanPlayEffect()
        {
            // NULL type is the plain can-play look, as opposed to SELECTABLE or
            // FUSION_METAMORPHOSE used elsewhere.
            HandFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.NULL);
        }

        /// <summary>
        /// カードがプレイ可能なエフェクトを非表示にする
        /// </summary>
        public virtual void HideCanPlayEffect()
        {
            HandFrameEffect.Hide(CardTemplate.FrameEffectHandCard);
        }

        /// <summary>
        /// Enabling shows the SELECTABLE frame. Disabling falls back to the movability look.
        /// </summary>
        public virtual void ShowInHandFrameEffect (bool enable)
        {
            if (GameObject == null) {
                return;
            }

            if (enable)
            {
                HandFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.SELECTABLE);
            }
            else
            {
                // NOTE: リプレイはMovabilityについて、カードを動かしたりしていないので
                // 		 カードの見え方を戻したりしない
                if (GameMgr.GetIns().IsNewReplayBattle)
                {
                    HideCanPlayEffect();
                    return;
                }

                UpdateMovability();
            }
        }

        /// <summary>
        /// Same as the one-argument overload but with a caller-chosen effect type. Disabling goes
        /// through UpdateMovability without the replay special case.
        /// </summary>
        public virtual void ShowInHandFrameEffect (bool enable, HandCardFrameEffectType type)
        {
            if (GameObject == null)
            {
                return;
            }

            if (enable)
            {
                HandFrameEffect.Show(CardTemplate.FrameEffectHandCard, type);
            }
            else
            {
                UpdateMovability();
            }
        }

        public virtual void ShowFusionMetamorphoseFrameEffect (bool enable)
        {
            if (enable)
            {
                HandFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.FUSION_METAMORPHOSE);

                // Moves the whole frame-effect hierarchy to the Hud layer. The disable branch
                // hides the effect but leaves the layer as set here.
                MotionUtils.SetLayerAll(CardTemplate.FrameEffectHandCard, (int)ObjectLayer.Hud);
            }
            else
            {
                HideCanPlayEffect ();
            }
        }

        /// <summary>
        /// Unit cards return the evolved or normal field mesh according to IsEvolution. Class cards
        /// return the "Class" child of the wrap object. Any other card returns null.
        /// </summary>
        public GameObject GetCardMeshGameObject ()
        {
            if (CardInfo.IsUnit) {
                if (CardInfo.IsEvolution) {
                    return CardTemplate.FieldEvolMeshTemp.gameObject;
                } else {
                    return CardTemplate.FieldNormalMeshTemp.gameObject;
                }
            } else if (CardInfo.IsClass) {
                return CardTemplate.CardWrapObjTemp.transform.Find("Class").gameObject;
            } else {
                return null;
            }
        }

        public virtual VfxBase ResetCardView (CardParameter baseParameter)
        {
			// Drops every queued attack pair this card was part of. The base class has no other
			// visual reset and returns NullVfx.
			_attackTargetSelectInfo._attackPairsCardIsInvolvedIn.Clear();
            return NullVfx.GetInstance ();
        }

        public virtual void UpdateParameterView (int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false)
        {
        }

        public virtual void UpdateOffence (int offence)
        {
            CardTemplate.AtkLabelTemp.text = offence.ToString ();
        }

        public virtual void UpdateLife (int life)
        {
            CardTemplate.LifeLabelTemp.text = life.ToString ();
        }

        /// <summary>
        /// costList needs at least two entries: index 0 and index 1 are handed to the cost view
        /// strategy. Shorter lists log an error and change nothing. The update applies only while
        /// the card is in hand unless isForceUpdate is set.
        /// </summary>
        public virtual void UpdateCost (List<int> costList, bool isGenerateInHand = true, bool playEffect = true, bool isForceUpdate = false, bool isOnlyFixedUseCost = false)
        {
            if (costList.Count < 2) {
                Debug.LogError ("costList is insufficient.");
                return;
            }

            if (CardInfo.IsInHand || isForceUpdate) {
                _costViewStrategy.UpdateCost (costList [0], costList [1], isGenerateInHand, playEffect, isOnlyFixedUseCost);
            }
        }

        /// <summary>
        /// Returns CardInfo.UseCostList as is when it has entries and useNomalCost is false.
        /// Otherwise it builds a pair from cost, so cost 3 gives [3, 3], which satisfies
        /// UpdateCost's two-entry rule.
        /// </summary>
        public List<int> GetUseCostList (int cost, bool useNomalCost = false)
        {
            List<int> useCostList = CardInfo.UseCostList;

            if (useCostList.Count > 0 && !useNomalCost) {
                return useCostList;
            } else {
                return new List<int>(){cost, cost};
            }
        }

        public virtual void UpdateCostWithoutFixedUse (int cost)
        {
            _costViewStrategy.UpdateCostWithoutFixedUse (cost);
        }

        public void InitCostViewAnim ()
        {
            _costViewStrategy.InitAnim ();
        }

        public void SetCostLabelEnable (bool isEnable)
        {
            // The four normal cost labels are toggled together so none is left visible alone.
            CardTemplate.NormalCostLabelTemp.enabled = isEnable;
            CardTemplate.NormalZeroCostLabelTemp.enabled = isEnable;
            CardTemplate.NormalSignLabelTemp.enabled = isEnable;
            CardTemplate.NormalSignedCostLabelTemp.enabled = isEnable;
        }

        public virtual void SetNormalLabelEnable (bool isEnable)
        {
            SetCostLabelEnable (isEnable);
            CardTemplate.SetNormalLabelEnable (isEnable);
        }

        public void SetParameterIconEnable (bool isEnable)
        {
            // Only unit cards get attack and life icons, and only once the hand panel exists.
            if (_handParameter != null) {
                if (CardInfo.IsUnit) {
                    _handParameter._attackIcon.SetActive (isEnable);
                    _handParameter._lifeIcon.SetActive (isEnable);
                }
            }
        }

        public void SetNotCancelColliderEnable (bool isEnable)
        {
            CardTemplate.NotCancelCollider.enabled = isEnable;
        }

        /// <summary>
        /// Change the object view scale.
        /// 
        /// </summary>
        /// <param name="tilling">Tilling. (Vector2(1f, 1f) </param>
        /// <param name="offset">Offset. (Vector2(0f, 0f)</param>
        public virtual void SetTillingAndOffset (Vector2 tilling, Vector2 offset)
        {
        }
        #region ボイス系処理
        /// <summary>
        /// Prepares the voice-play for the card.
        /// </summary>
        protected virtual void SetupVoiceObject ()
        {
            // The voice source lives on the card's own GameObject, so voices play from this card's
            // object.
            m_criAtomSource = GameObject.AddComponent<CriAtomSource> ();
        }

        /// <summary>
        /// Prepares the voice.
        /// </summary>
        /// <param name="cueName">Cue sheet key.</param>
        public virtual void SetVoiceFileCueName (string cueName)
        {
            // While the sound manager rejects new sounds the cue name is not changed. A later
            // PlayVoice then uses the earlier cue name, or returns if none was set.
            if (GameMgr.GetIns ().GetSoundMgr ().IsRejectNewSound ()) {
                return;
            }

            m_criAtomSource.cueName = cueName;
            m_criAtomSource.playOnStart = false;
        }

        /// <summary>
        /// Play the prepared voice.
        /// </summary>
        /// <param name="voiceName">Cue key.</param>
        public virtual void PlayVoice (string voiceName)
        {
            // Without a cue sheet there is nothing to play. Exceptions from Play are swallowed, so
            // a failed voice does not interrupt the caller.
            if (string.IsNullOrEmpty (m_criAtomSource.cueName)) {
                return;
            }
            try {
                m_criAtomSource.Play (voiceName);
            } catch (System.Exception) {
            }
        }

        public virtual void StopVoice ()
        {
            // Stop is issued only while the source reports Playing.
            if (m_criAtomSource.status == CriAtomSource.Status.Playing) {
                m_criAtomSource.Stop ();
            }
        }
        #endregion

        public virtual VfxBase RecoveryInPlay ()
        {
            return NullVfx.GetInstance ();
        }

        public virtual VfxBase RecoveryInHand ()
        {
            var vfx = ParallelVfxPlayer.Create ();

            // The looping spell charge effect is restored only when the card has spell charge and
            // a count above zero. The frame effect load is registered in every case.
            if (CardInfo.SpellChargeCount > 0 && CardInfo.HasSpellCharge) {
                vfx.Register<HandEffectLoopStartVfx> (new HandEffectLoopStartVfx (this, () => false, HandEffectLoopStartVfx.HandEffectType.SpellCharge));
            }

            vfx.Register<LoadFrameEffectVfx>(new LoadFrameEffectVfx(CardTemplate.FrameEffectHandCard));
            return vfx;
        }

        public VfxBase ShowHandCardInfo (bool isRecovery = false, bool modifyParameterLabel = true)
        {
            // Only the player's own cards, or any card when the user is an admin, get hand info.
            // Otherwise NullVfx is returned.
            if (CardInfo.IsPlayer || GameMgr.GetIns().IsAdmin) {
                // Atk and MaxLife are captured now, while the InstantVfx body runs later. If Atk
                // is 2 at this call and 4 when the vfx runs, the panel label shows 2 when
                // modifyParameterLabel is true, while the isRecovery branch writes 4 through
                // UpdateOffence.
                var curAtk = CardInfo.Atk;
                var curLife = CardInfo.MaxLife;

                return InstantVfx.Create (()=>{
                    // The first run builds the panel, and later runs only redo the icon layout for
                    // the current preference.
                    if (_handParameterInfo == null) {
                        CreateHandParameter();
                    } else {
                        InitHandParameterIconPos (GetCurrentIconLayout ());
                    }

                    // Runs after the panel exists, because GetHandCostViewType chooses FixedUse
                    // only when HandParam is non-null.
                    UpdateCostViewStrategy();

                    // An admin viewing an opponent card sees the stats captured at call time.
                    if (!CardInfo.IsPlayer && GameMgr.GetIns().IsAdmin) {
                        UpdateOffence(curAtk);
                        UpdateLife(curLife);
                    } else if (isRecovery) {
                        UpdateCost(GetUseCostList(CardInfo.Cost, false), true, false);
                        UpdateOffence(CardInfo.Atk);
                        UpdateLife(CardInfo.Life);
                    }

                    if (modifyParameterLabel) {
                        _handParameter._attackLabel.text = curAtk.ToString();
                        _handParameter._lifeLabel.text = curLife.ToString();
                    }

                    // The panel is made visible only after its labels and layout are set.
                    _handParameterInfo.SetActive(true);
                });
            }

            return NullVfx.GetInstance ();
        }

        public void HideHandCardInfo ()
        {
            if (_handParameterInfo != null) {
                _handParameterInfo.SetActive (false);
            }
        }

        public virtual VfxBase ShowAttackFinished ()
        {
            return NullVfx.GetInstance ();
        }

        public virtual VfxBase ShowAttackFinished (SkillBase skill)
        {
            return NullVfx.GetInstance ();
        }

        public virtual VfxBase InitializeBattleCardIcon (BattleCardBase card, SkillCollectionBase collection, bool isStackWhiteRitual=false)
        {
            if (BattleCardIconAnimations != null)
            {
                // Each icon wrapper below returns NullVfx when SetupIconAnimations has not run.
                return BattleCardIconAnimations.Initialize (card, collection, isStackWhiteRitual);
            }

            return NullVfx.GetInstance ();
        }

        public virtual VfxBase InitializeBattleCardStackIcon (BattleCardBase card, SkillCollectionBase collection)
        {
            if (BattleCardIconAnimations != null) {
                return BattleCardIconAnimations.InitializeOnlyStack (card, collection);
            }

            return NullVfx.GetInstance ();
        }

        public virtual VfxBase UpdateBattleCardIconLabelNumber (BattleCardBase card, SkillCollectionBase collection)
        {
            if (BattleCardIconAnimations != null) {
                return BattleCardIconAnimations.UpdateLabelNumber ();
            }

            return NullVfx.GetInstance ();
        }

        public virtual VfxBase UpdateStackWhiteRitualIconNumber ()
        {
            if (BattleCardIconAnimations != null) {
                return BattleCardIconAnimations.UpdateWhiteRitualCountLabel ();
            }

            return NullVfx.GetInstance ();
        }

        public virtual VfxBase ShowBattleCardIcon ()
        {
            if(BattleCardIconAnimations != null)
                return BattleCardIconAnimations.ShowIcon ();

            return NullVfx.GetInstance ();
        }

        public virtual VfxBase HideBattleCardIcon ()
        {
            if (BattleCardIconAnimations != null) {
                return BattleCardIconAnimations.HideIcon ();
            }

            return NullVfx.GetInstance ();
        }

        public virtual VfxBase AddBattleCardIcon (string iconType, string iconFileName)
        {
            // The icon change happens when the vfx runs, using BattleCardIconAnimations as it is
            // at that time.
            return InstantVfx.Create (()=>{BattleCardIconAnimations.AddSkillIcon (iconType, iconFileName);});
        }

        public virtual VfxBase DeleteBattleCardIcon (string iconType)
        {
            return InstantVfx.Create (()=>{BattleCardIconAnimations.DeleteSkillIcon (iconType);});
        }

        public virtual void HideAttackFinished ()
        {
        }

        protected static void SetupMaterialSelfShader (Material material)
        {
            try {
                // Reassigns the shader found by the material's current shader name. Any exception
                // is ignored so the material keeps what it had.
                material.shader = Shader.Find (material.shader.name);
            } catch {
            }
        }

        public virtual VfxBase LoadEvolveFrameEffect()
        {
            // The returned vfx begins shader setup as soon as it is constructed, not when it is
            // played.
            return new LoadFrameEffectVfx(CardTemplate.FrameEffectEvolve);
        }

        /// <summary>
        /// A vfx that ends only when EffectMgr.SetUIParticleShader calls back. The IsEnd setter
        /// ignores writes, so only that callback can mark it finished.
        /// </summary>
        private class LoadFrameEffectVfx : VfxBase
        {
            bool _isFrameEffectEnd = false;

            public override bool IsEnd
            {
                get
                {
                    return _isFrameEffectEnd;
                }
                protected set
                {
                    // Do nothing.
                }
            }

            public LoadFrameEffectVfx (GameObject frameEffectObject)
            {
                GameMgr.GetIns ().GetEffectMgr ().SetUIParticleShader (frameEffectObject, () => {
                    _isFrameEffectEnd = true;
                }, false);
            }
        }

        #region Smartphone only

        void CreateHandParameter ()
        {
            // Does nothing without a card object, or when the panel already exists, so the panel
            // is created once per view.
            if (GameObject == null || _handParameterInfo != null) {
                return;
            }

            PrefabMgr prefabMgr = GameMgr.GetIns ().GetPrefabMgr ();
            List<GameObject> gameObjects = new List<GameObject> ();

            prefabMgr.Load ("UI/Battle/HandParameter");
            _handParameterInfo = UnityEngine.Object.Instantiate (prefabMgr.Get ("UI/Battle/HandParameter"));
            _handParameter = _handParameterInfo.GetComponent<HandParameter> ();
            gameObjects.Add (_handParameterInfo);

            // Attached under the name "HandParameter" so GetChild and DetachChild can reach it.
            // The fixed local pose is applied afterwards, overriding the one AttachChild
            // preserved.
            AttachChild ("HandParameter", _handParameterInfo);
            _handParameterInfo.transform.localPosition = HANDPARAMETER_POS;
            _handParameterInfo.transform.localRotation = HANDPARAMETER_ROT;
            _handParameterInfo.transform.localScale = HANDPARAMETER_SCALE;

            // Attack, life and cost labels get their number style according to the card's foil
            // flag.
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_handParameter._attackLabel, CardInfo.BaseParameter.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_handParameter._lifeLabel, CardInfo.BaseParameter.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_handParameter._costLabel, CardInfo.BaseParameter.IsFoil);

            // Labels start from BaseParameter values. ShowHandCardInfo may overwrite attack and
            // life afterwards.
            _handParameter._attackLabel.text = CardInfo.BaseParameter.Atk.ToString ();
            _handParameter._lifeLabel.text = CardInfo.BaseParameter.Life.ToString ();
            _handParameter._costLabel.text = CardInfo.BaseParameter.Cost.ToString ();

            InitHandParameter ();
        }

        public void InitHandParameter ()
        {
            if (_handParameter == null) {
                return;
            }

            // Attack and life icons show only for the player's own unit cards while the player's
            // hand is visible. The cost icon is kept hidden.
            bool canShowParameter = CardInfo.IsUnit && CardInfo.IsPlayer && BattleManagerBase.GetIns ().BattlePlayer.PlayerBattleView.HandControl.IsVisibleHand ();

            _handParameter._attackIcon.SetActive (canShowParameter);
            _handParameter._lifeIcon.SetActive (canShowParameter);
            _handParameter._costIcon.SetActive (false);

            InitHandParameterIconPos (GetCurrentIconLayout ());
        }

        /// <summary>
        /// If CostInfo show to player and fixed use is enable, don't use normal layout.
        /// HandParameter will be layout's 'CostFixedUse'
        /// </summary>
        /// <returns>The current icon layout.</returns>
        public static HandParameter.IconLayout GetCurrentIconLayout ()
        {
            // FixedUse layout is chosen only when the FIXEDUSE_COST_INFO preference is on.
            return !PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.FIXEDUSE_COST_INFO)
                ? HandParameter.IconLayout.Simple : HandParameter.IconLayout.FixedUse;
        }

        protected virtual IHandCostView CreateHandCostView (HandCostViewType type)
        {
            // The lambda reads the flag each time it is called, so the cost view sees the current
            // queue state rather than the state at creation.
            Func<bool> getCardQueuedToBePlayed = () => _isCardQueuedToBePlayed;

            if (type == HandCostViewType.FixedUse) {
                return new HandCostViewFixedUse(this, GetIsFixedUseEnable, GetIsActionCard, getCardQueuedToBePlayed);
            } else {
                return new HandCostViewSimple (this, GetIsFixedUseEnable, GetIsActionCard, getCardQueuedToBePlayed);
            }
        }

        HandCostViewType GetHandCostViewType()
        {
            // FixedUse needs all three: an existing hand panel, a non-empty UseCostList, and the
            // FIXEDUSE_COST_INFO preference on.
            bool isShowFixedUse = HandParam != null &&
                CardInfo.UseCostList.Count > 0 &&
                PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.FIXEDUSE_COST_INFO);

            if (isShowFixedUse) {
                return HandCostViewType.FixedUse;
            } else {
                return HandCostViewType.Simple;
            }
        }

        public void UpdateCostViewStrategy(bool isForceUpdate = false)
        {
            HandCostViewType newType = GetHandCostViewType ();

            // Without isForceUpdate, an unchanged type keeps the current strategy. With it, the
            // same type is rebuilt and re-entered.
            if (!isForceUpdate && newType == _currentCostViewType) {
                return;
            }

            // The old strategy gets OnExit before the new one gets OnEnter, so the two never
            // overlap.
            if (_costViewStrategy != null) {
                _costViewStrategy.OnExit ();
            }

            _costViewStrategy = CreateHandCostView (newType);
            _costViewStrategy.OnEnter ();

            _currentCostViewType = newType;
        }

        public void InitHandParameterIconPos (HandParameter.IconLayout layout)
        {
            if (_handParameter != null) {
                _handParameter.InitIconPos (layout);
            }
        }

        /// <summary>
        /// Attack bookkeeping for one card. The queue holds the attack pairs the card takes part
        /// in, and its head is the current pair.
        /// </summary>
        public class AttackTargetSelectInfo
        {
			public readonly Queue<AttackSelectControl.AttackPair> _attackPairsCardIsInvolvedIn;
			public bool _isBeingSelectedInAttack;
            private int _uneffectedByAttackTargettingCount;

			public AttackSelectControl.AttackPair CurrentAttackPairCardIsInvolvedIn
            {
				get
                {
					// An empty queue means no current pair, so callers get null rather than an
					// exception from Peek.
					if (_attackPairsCardIsInvolvedIn.Count <= 0)
                    {
						return null;
					}         

					return _attackPairsCardIsInvolvedIn.Peek();
				}
			}

            public bool IsCardInvolvedInAttack
            {
				get
                {
					return _attackPairsCardIsInvolvedIn.Any();
				}
			}

            public bool IsUneffectedByAttackTargetting
            {
                get
                {
                    return _uneffectedByAttackTargettingCount > 0;
                }
            }

            public AttackTargetSelectInfo ()
            {
                _attackPairsCardIsInvolvedIn = new Queue<AttackSelectControl.AttackPair> ();
                _isBeingSelectedInAttack = false;
                _uneffectedByAttackTargettingCount = 0;
            }

            /// <summary>
            /// Increments a counter and returns an Action that decrements it, so disables nest. Two
            /// calls give 2, and one restore leaves 1, so IsUneffectedByAttackTargetting stays true
            /// until both are restored. Invoking the same Action twice decrements twice.
            /// </summary>
            public virtual Action DisableAttackTargettingMovement ()
            {
                _uneffectedByAttackTargettingCount++;

                return () =>
                {
                    _uneffectedByAttackTargettingCount--;
                };
            }
        }

        protected virtual AttackTargetSelectInfo CreateAttackTargetSelectInfo()
        {
		    return new AttackTargetSelectInfo ();
        }

        protected virtual InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo)
        {
            // The template is passed as a lambda, so the in-play control reads CardTemplate lazily
            // through the cached getter.
            return new InPlayCardFrameEffectControl (() => CardTemplate, buildInfo._getIsAbleToAttack, buildInfo._getIsUnableToAttackClass);
        }

        public void ResetPlayQueueFlags()
        {
            _hasCardEnteredPlayQueue = false;
		    _isCardQueuedToBePlayed = false;
        }

        /// <summary>
        /// Deactivates the normal view, moves its whole hierarchy to the cut-in layer, reparents
        /// the card root under the battle's CutInContainer, then reactivates it. Cost animation is
        /// reset, and for unit views the offense and life animations too.
        /// </summary>
        public void SetCutInLayerNormalObject()
        {
            GameObject normalView = CardTemplate.CardNormalTemp.gameObject;
            normalView.SetActive (false);

            int cutInLayer = (int)ObjectLayer.CutinCard;
            MotionUtils.SetLayerAll (normalView, cutInLayer);

            Transform.parent = BattleManagerBase.GetIns ().CutInContainer.transform;
            
            normalView.SetActive (true);

            InitCostViewAnim ();

            UnitBattleCardView unitBattleCardView = this as UnitBattleCardView;

            if (unitBattleCardView != null)
            {
                unitBattleCardView.InitOffenseViewAnim();
                unitBattleCardView.InitLifeViewAnim();
            }
        }

        #endregion

        #region BuildInfo

        /// <summary>
        /// Bundles every constructor input. The constructor copies each field, and the callbacks
        /// are later run on demand by the view and its frame-effect controls.
        /// </summary>
        public class BuildInfo
        {
            public IReadOnlyBattleCardInfo cardInfo;
            public BattlePlayerReadOnlyInfoPair _playerInfoPair;
            public GameObject gameObject;
            public BattleCamera battleCamera;
            public BackGroundBase backGround;

            public IBattleResourceMgr resourceMgr;
            public Func<bool> getIsTouchable;
            public Func<bool> getIsMovable;
            public Func<bool> getIsOnMove;
            public Func<int, bool> getIsFixedUseEnable;
            public Func<bool> getIsActionCard;

            public Func<bool> _getIsAbleToAttack;
            public Func<bool> _getIsUnableToAttackClass;

            public Func<HandCardFrameEffectType> getHandCardFrameEffectType;

            public BuildInfo(IReadOnlyBattleCardInfo cardInfo, BattlePlayerReadOnlyInfoPair playerInfoPair,
                            GameObject gameObject, BattleCamera battleCamera,BackGroundBase backGround,
                            IBattleResourceMgr resourceMgr,
                            Func<bool> getIsTouchable, Func<bool> getIsMovable, Func<bool> getIsOnMove, 
                            Func<int, bool> getIsFixedUseEnable, Func<bool> getIsActionCard,
                            Func<bool> getIsAbleToAttack, Func<bool> getIsUnableToAttackClass,
                            Func<HandCardFrameEffectType> getHandCardFrameEffectType)
            {
                this.cardInfo = cardInfo;
                _playerInfoPair = playerInfoPair;
                this.gameObject = gameObject;
                this.battleCamera = battleCamera;
                this.backGround = backGround;
                this.resourceMgr = resourceMgr;
                this.getIsTouchable = getIsTouchable;
                this.getIsMovable = getIsMovable;
                this.getIsOnMove = getIsOnMove;
                this.getIsFixedUseEnable = getIsFixedUseEnable;
                this.getIsActionCard = getIsActionCard;
                _getIsAbleToAttack = getIsAbleToAttack;
                _getIsUnableToAttackClass = getIsUnableToAttackClass;
                this.getHandCardFrameEffectType = getHandCardFrameEffectType;
            }

        }

        #endregion
    }
}
