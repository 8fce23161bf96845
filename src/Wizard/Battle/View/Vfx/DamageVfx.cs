/*
 * Shows floating damage or healing numbers on a card, plus knockback and a board effect for
 * damage. The base constructor registers a resource load, then a step that instantiates the number
 * prefab and waits for its UI particle shader. Each subclass appends a step that starts
 * StartShowValue on a coroutine. That coroutine spawns the number, sets one particle child per
 * digit, keeps it for 2.5 seconds and destroys it. The battle manager's DamageCount orders
 * overlapping numbers, and replay managers track the live number in StopEffectObjectList.
 */
using System;
using static Cute.Toolbox;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    #region DamageVfxBase

    public abstract class DamageVfxBase : SequentialVfxPlayer, IEffectVfx
    {
        /// <summary>
        /// Seconds the number stays on screen before StartShowValue destroys it.
        /// </summary>
        private const float DAMAGE_ANIMATION_LENGTH = 2.5f;
        
        private const float DAMAGE_TEXT_MARGIN = 0.26f;
        
        /// <summary>
        /// Larger magnitudes are clamped, so 12345 is drawn as 9999.
        /// </summary>
        private const int DAMAGE_MAX_VALUE = 9999;
        
        /// <summary>
        /// Frames in the digit texture sheet; digit d selects start frame d / 16.
        /// </summary>
        private const int TEXTURE_SHEET_MAX = 16;

        /// <summary>プレイヤークラスのダメージ演出の高さ　プレイヤーは上向き</summary>
        private const float PLAYER_CLASS_DAMAGE_EFFECT_POSITION = 0.4f;
        
        /// <summary>エネミークラスのダメージ演出の高さ　エネミーは下向き</summary>
        private const float ENEMY_CLASS_DAMAGE_EFFECT_POSITION = 0.3f;
        
        protected BattleManagerBase _battleMgr;
        
        protected readonly IBattleCardView _targetCardView;

        private GameObject _numberObject;

        private GameObject _damageEffect;

        public bool IsEffectEnd { get; protected set; }

        private bool IsLoadEnd;

        public event Action<int> OnStartAnimation;

        public event Action OnEndAnimation;

        /// <summary>
        /// Read from the base constructor, so an override must not depend on fields its own class
        /// sets in its constructor.
        /// </summary>
        protected abstract string _effectName { get; }

        protected virtual Vector3 StartPosition
        {
            get
            {
                if(_targetCardView == null || _targetCardView.CardWrapObject == null)
                {
                    return Vector3.zero;
                }

                return _targetCardView.CardWrapObject.transform.position;
            }
        }

        protected DamageVfxBase(IBattleCardView targetCardView)
        {
            _battleMgr = BattleManagerBase.GetIns();
            _targetCardView = targetCardView;

            var path = ResourcesManager.GetAssetTypePath(_effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D);
            Register(new WaitLoadResourceVfx(path));

            // ダメージ数値エフェクトを読み込み、UI用パーティクルシェーダーの設定完了を待つ
            Register(InstantVfx.Create(() => 
            {
                _damageEffect = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(_effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_damageEffect, () => 
                {
                    IsLoadEnd = true;

                }, false, false);
            }));
        }
        
        /// <summary>
        /// Sets IsEnd right away, so the owning sequence moves on while the number is still
        /// animating; anything that needs the real end must use OnEndAnimation. During recovery
        /// both events fire with no visuals.
        /// </summary>
        protected IEnumerator StartShowValue(int value)
        {
            IsEnd = true;

            if (BattleManagerBase.GetIns().IsRecovery)
            {
                OnStartAnimation?.Invoke(value);
                OnEndAnimation?.Invoke();
                yield break;
            }

            // If the shader setup has not yet reported completion, waits one frame before
            // instantiating.
            if (!IsLoadEnd)
                yield return null;

            _numberObject = GameObject.Instantiate(_damageEffect);
            _numberObject.transform.parent = GameMgr.GetIns().GetEffectMgr().EffectContainer.transform;

            // Replay managers keep a list of live effect objects, so the number is added there
            // while it exists.
            if (_battleMgr is NewReplayBattleMgr newReplayBattleMgr)
            {
                newReplayBattleMgr.StopEffectObjectList.Add(_numberObject);
            }

            SetupNumberAnimation(value);

            float startTime = Time.time;
            // Each frame the number stays where it was spawned, except that for class targets its
            // y follows StartPosition with a fixed offset; the loop ends early if the object was
            // destroyed elsewhere, for example by DestroyEffect.
            while (Time.time < DAMAGE_ANIMATION_LENGTH + startTime)
            {
                if (_numberObject == null)
                    break;
                var position = _numberObject.transform.position;
                if (_targetCardView.CardInfo.IsClass)
                {
                    // クラスへのダメージ時は、エフェクトの修正位置を調整
                    if (_targetCardView.CardInfo.IsPlayer)
                    {
                        // カード座標とクラス座標とでオブジェクトのサイズが違うので、位置を調整
                        position.y = StartPosition.y + PLAYER_CLASS_DAMAGE_EFFECT_POSITION;
                    }
                    else
                    {
                        // カード座標とクラス座標とでオブジェクトのサイズが違うので、位置を調整
                        position.y = StartPosition.y - ENEMY_CLASS_DAMAGE_EFFECT_POSITION;
                    }
                }
                _numberObject.transform.position = position;
                yield return null;
            }

            if(_numberObject != null)
            {
                if (_battleMgr is NewReplayBattleMgr replayBattleMgr)
                {
                    //わざ撃ちスキップのキャンセル時でも使えるオブジェクトを再生成しないで使えるよう、一旦リストから削除する
                    replayBattleMgr.StopEffectObjectList.Remove(_numberObject);
                }
                GameObject.Destroy(_numberObject);
            }
            
            OnEndAnimation?.Invoke();
        }
        
        protected virtual void HideValue()
        {
            IsEffectEnd = true;
        }
        
        protected virtual void SetupNumberAnimation(int value)
        {
            // Each new number raises DamageCount and uses it as its sorting order, so a later
            // number draws above an earlier one that is still on screen.
            _battleMgr.DamageCount++;
            _numberObject.transform.position = StartPosition;
            _numberObject.SetActive(true);
            // The sign is dropped for drawing, while OnStartAnimation still receives the original
            // value.
            var absoluteValue = Mathf.Min(Mathf.Abs(value), DAMAGE_MAX_VALUE);
            var damageChildren = new List<ParticleSystem>();
            for (int i = 0; i < _numberObject.transform.childCount; i++)
            {
                damageChildren.Add(_numberObject.transform.GetChild(i).GetComponent<ParticleSystem>());
            }

            for (int i = 0; i < damageChildren.Count; i++)
            {
                var damageChildrenTransform = damageChildren[i].transform;
                var numberDigit = MotionUtils.GetDigit(absoluteValue);
                if (i < numberDigit)
                {
                    // Example for 123 when GetDigit gives 3: i = 0 gives 3, i = 1 gives
                    // floor(12.3) % 10 = 2, i = 2 gives 1; any child past the digit count is
                    // hidden.
                    float digit = Mathf.Floor(absoluteValue / Mathf.Pow(10f, i)) % 10f;
                    ParticleSystem.TextureSheetAnimationModule textureSheetAnimation = damageChildren[i].textureSheetAnimation;
                    ParticleSystem.MinMaxCurve startFrame = new ParticleSystem.MinMaxCurve(digit / TEXTURE_SHEET_MAX);
                    var xPos = 0f;
                    var particle = damageChildren[i].GetComponent<ParticleSystemRenderer>();

                    textureSheetAnimation.startFrame = startFrame;
                    // Centers the digits with the ones digit on the right: for three digits xPos
                    // is 0.26, 0 and -0.26 for i = 0, 1 and 2.
                    xPos = i * -DAMAGE_TEXT_MARGIN + (numberDigit * (DAMAGE_TEXT_MARGIN * 0.5f) - DAMAGE_TEXT_MARGIN / 2);
                    damageChildrenTransform.localPosition = new Vector3(xPos, damageChildrenTransform.localPosition.y, damageChildrenTransform.localPosition.z);
                    particle.sortingOrder = _battleMgr.DamageCount;
                    damageChildrenTransform.gameObject.SetActive(true);
                }
                    
                else
                {
                    damageChildrenTransform.gameObject.SetActive(false);
                }
            }

            OnStartAnimation?.Invoke(value);
        }

        public void UpdateEffect()
        {

        }

        public void RemoveCheck()
        {

        }

        public void DestroyEffect()
        {
            // Removes the number from the replay list before destroying it, the same way the end
            // of StartShowValue does.
            if(_battleMgr is NewReplayBattleMgr newReplayBattleMgr)
            {
                //わざ撃ちスキップのキャンセル時でも使えるオブジェクトを再生成しないで使えるよう、一旦リストから削除する
                newReplayBattleMgr.StopEffectObjectList.Remove(_numberObject);
            }
            GameObject.Destroy(_numberObject);
        }
    }

    #endregion

    public class DamageVfx : DamageVfxBase
    {
        /// <summary>
        /// Damage at or above this value shakes the screen and uses the heavier board effect.
        /// </summary>
        public const int STRONG_DAMAGE_VALUE = 7;
        private const float KNOCKBACK_AMOUNT = 0.1f;

        protected override string _effectName => "cmn_battle_damage_1";

        public DamageVfx(IBattleCardView targetCardView, int damage) : base(targetCardView)
        {
            // The red flash is skipped during recovery, but the number step below is registered
            // either way.
            if (!BattleManagerBase.GetIns().IsRecovery)
            {
                // 対象カードを赤く点滅
                Register(InstantVfx.Create(() =>
                {
                    GameObject meshGameObject = _targetCardView.GetCardMeshGameObject();
                    // アニメーション初期値に反映される可能性のあるanimatorを経由せず、直接スプライトレンダラーの変化で色を変える（animatorのコントローラーからスプライトレンダラーを制御するとEditor上の編集時に変更がかかり、再度プレハブに保存すると色が残った状態でプレハブが保存される）
                    // アニメーションの絡まないUnity標準機能にすることで、Editor上にエフェクトが残ることを防ぐ
                    iTween.ColorTo(meshGameObject, iTween.Hash("color", Color.red, "time", 0f));
                    // Turns the mesh red at once, then fades it back to white over 0.2 seconds
                    // after a 0.1 second delay.
                    iTween.ColorTo(meshGameObject, iTween.Hash("color", Color.white, "time", 0.2f, "delay", KNOCKBACK_AMOUNT));
                }));
            }

            Register(InstantVfx.Create(() =>
            {
                // Refreshes hand playability for the player, and for the enemy as well under admin
                // watch, before the number starts.
                _battleMgr.BattlePlayer.UpdateHandCardsPlayability(false);
                if (GameMgr.GetIns().IsAdminWatch) _battleMgr.BattleEnemy.UpdateHandCardsPlayability(false);
                BattleCoroutine.GetInstance().StartCoroutine(StartShowValue(damage));
            }));
        }

        /// <summary>
        /// The direction is subtracted from the card position, so up moves a player card down and
        /// down moves an enemy card up.
        /// </summary>
        protected Vector3 GetKnockbackDirection(IBattleCardView targetCardView)
        {
            return targetCardView.CardInfo.IsPlayer
                ? Vector3.up     // プレイヤーは下向きにノックバック
                : Vector3.down;  // 敵は上向きにノックバック
        }
        
        protected override void SetupNumberAnimation(int value)
        {
            base.SetupNumberAnimation(value);

            // ノックバック前に元の位置へ戻す
            var transform = _targetCardView.Transform;

            // Resets the card to its rest height first, so a knockback that starts while another
            // is running measures from rest and not from a displaced position.
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                _targetCardView.OriginalRootYPosition,
                transform.localPosition.z);
            
            var knockbackDirection = GetKnockbackDirection(_targetCardView);
            // The target is computed in world space, 0.1 units away, then converted to a y in the
            // parent's local space because the coroutine moves localPosition.
            var targetTransform = _targetCardView.Transform.position - knockbackDirection * KNOCKBACK_AMOUNT;
            var targetY = _targetCardView.Transform.parent.InverseTransformPoint(targetTransform).y;
            BattleCoroutine.GetInstance()
                .StartCoroutine(KnockbackByDamage(_targetCardView, targetY, 0.15f));
            
            // ボード用のエフェクトを生成する
            if (value >= STRONG_DAMAGE_VALUE)
            {
                Skill_special_win.ShakeScreen(value);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DAMAGE_3, _targetCardView.CardWrapObject.transform.position);
            }
            else
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DAMAGE_1, _targetCardView.CardWrapObject.transform.position);
            }
        }
        
        /// <summary>
        /// ダメージによるノックバックを行う
        /// </summary>
        private IEnumerator KnockbackByDamage(IBattleCardView cardView, float targetLocalY, float moveTime)
        {
            var transform = cardView.GameObject.transform;
            float originalLocalY = transform.localPosition.y;

            float startTime = Time.time;

            // The card goes from rest to the target and back to rest; the outer two points only
            // shape the spline's slopes.
            var easeY = new float[] { targetLocalY, originalLocalY, targetLocalY, originalLocalY, targetLocalY };
            while (true)
            {
                var ratio = (Time.time - startTime) / moveTime;
                if (ratio > 1f)
                    break;
                // Lerp from 0 to 1 returns ratio, so t is ratio clamped to the range 0 to 1.
                float interpolate = Interp(easeY, Mathf.Clamp(Mathf.Lerp(0f, 1f, ratio), 0f, 1f));
                transform.localPosition = new Vector3(transform.localPosition.x, interpolate, transform.localPosition.z);

                yield return new WaitForEndOfFrame();
            }

            // Snaps back to the height read at the start, since the last frame can stop short of t
            // = 1.
            transform.localPosition = new Vector3(transform.localPosition.x, originalLocalY, transform.localPosition.z);
        }

        private float Interp(float[] pts, float t)
        {
            // Catmull-Rom spline with pts.Length - 3 sections, which is 2 for five points.
            // Example: t = 0.25 gives curPt 0 and u = 0.5 on the segment from pts[1] to pts[2]; t
            // = 1 gives curPt 1 and u = 1, which returns pts[3].
            int numSections = pts.Length - 3;
            int curPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
            float u = t * numSections - curPt;
            float p0 = pts[curPt];
            float p1 = pts[curPt + 1];
            float p2 = pts[curPt + 2];
            float p3 = pts[curPt + 3];
            return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (-p0 + p2) * u + 2f * p1);
        }
    }

    public class ReflectedDamageVfx : DamageVfx
    {
        private readonly float DAMAGE_POSITION_OFFSET_Y = -0.25f;
        
        /// <summary>
        /// A negative offset times the knockback direction moves the start 0.25 units down for a
        /// player card and 0.25 units up for an enemy card.
        /// </summary>
        protected override Vector3 StartPosition => base.StartPosition + DAMAGE_POSITION_OFFSET_Y * GetKnockbackDirection(_targetCardView);

        public ReflectedDamageVfx(IBattleCardView targetCardView, int damage) : base(targetCardView, damage)
        {
        }
    }

    public class HealingVfx : DamageVfxBase
    {
        protected override string _effectName => "cmn_battle_heal_1";

        /// <summary>
        /// Healing only queues the number: there is no red flash, knockback, board effect or
        /// playability refresh.
        /// </summary>
        public HealingVfx(IBattleCardView targetCardView, int heal) : base(targetCardView)
        {
            Register(InstantVfx.Create(() =>
            {
                BattleCoroutine.GetInstance().StartCoroutine(StartShowValue(heal));
            }));
        }
    }
}
