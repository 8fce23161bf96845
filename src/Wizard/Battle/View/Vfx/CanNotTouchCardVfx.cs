/*
 * Vfx that blocks touching hand cards until it ends. IsEnd turns true once _canTouchCard is set,
 * either by End or, in the callback variant, by polling OnCheckEnd on each Update. When refreshing
 * is enabled, each Update and End refresh the player's hand playability, and the enemy's as well
 * in admin watch.
 */
using System.Collections.Generic;
using Wizard.Battle.Player.ClassCharacter;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 手札に触れないようにするエフェクト
    /// </summary>
    public partial class CanNotTouchCardVfx : VfxBase
    {
        public override bool IsEnd
        {
            get { return _canTouchCard; }
            // Writes are ignored; completion comes only from _canTouchCard.
            protected set { }
        }

        private bool _canTouchCard;
        private bool _isUpdateHandCardsPlayability;
        private bool _isEvolveTutorial;

        private event System.Func<bool> OnCheckEnd;

#pragma warning disable IDE1006 // 命名スタイル
        public CanNotTouchCardVfx(bool isUpdateHandCardsPlayability = true, bool isEvolveTutorial = false)
#pragma warning restore IDE1006 // 命名スタイル
        {
            _canTouchCard = false;
            _isUpdateHandCardsPlayability = isUpdateHandCardsPlayability;
            _isEvolveTutorial = isEvolveTutorial;
        }

#pragma warning disable IDE1006 // 命名スタイル
        /// <summary>
        /// This variant leaves _isUpdateHandCardsPlayability false, so it only polls the callback
        /// and never refreshes hand playability.
        /// </summary>
        public CanNotTouchCardVfx(System.Func<bool> onCheckEnd)
#pragma warning restore IDE1006 // 命名スタイル
        {
            _canTouchCard = false;
            OnCheckEnd = onCheckEnd;
        }

        public void End(bool isEvolveTutorialEnd = false)
        {
            // In the evolve tutorial, only an End call with isEvolveTutorialEnd true finishes the
            // vfx.
            if (_isEvolveTutorial && isEvolveTutorialEnd == false)
            {
                return;
            }
            _canTouchCard = true;
            if (_isUpdateHandCardsPlayability == false)
            {
                return;
            }
            BattleManagerBase.GetIns().BattlePlayer.UpdateHandCardsPlayability(false);
            if (GameMgr.GetIns().IsAdminWatch)
            {
                BattleManagerBase.GetIns().BattleEnemy.UpdateHandCardsPlayability(false);
            }
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            if (_canTouchCard == false && OnCheckEnd != null)
            {
                base.Update(dt, effectVfxList);
                _canTouchCard = OnCheckEnd.Invoke();
            }
            // The refresh below runs on every Update, including after _canTouchCard has become
            // true.
            if (_isUpdateHandCardsPlayability == false)
            {
                return;
            }
            BattleManagerBase.GetIns().BattlePlayer.UpdateHandCardsPlayability(false);
            if (GameMgr.GetIns().IsAdminWatch)
            {
                BattleManagerBase.GetIns().BattleEnemy.UpdateHandCardsPlayability(false);
            }
        }
    }
}
