using System;
using System.Collections.Generic;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;
using UnityEngine;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// What the battle screen keeps on a card: the events of it leaving its place, whether it is
    /// being drawn or moved, and the detail last written to a replay.
    /// </summary>
    public partial class BattleCardBase
    {
        /// <summary>The card was destroyed, banished, returned, metamorphosed or boarded another card.</summary>
        public event Func<BattleCardBase, SkillProcessor, VfxBase> OnDestroy;

        public event Func<BattleCardBase, SkillProcessor, VfxBase> OnBanish;

        public event Func<BattleCardBase, SkillProcessor, VfxBase> OnReturnCard;

        public event Func<BattleCardBase, SkillProcessor, VfxBase> OnMetamorphose;

        public event Func<BattleCardBase, SkillProcessor, VfxBase> OnGetOn;

        public VfxBase CallOnDestroy(SkillProcessor skill) { return CallLeaveHandlers(OnDestroy, skill); }

        public VfxBase CallOnBanish(SkillProcessor skill) { return CallLeaveHandlers(OnBanish, skill); }

        public VfxBase CallOnReturnCard(SkillProcessor skill) { return CallLeaveHandlers(OnReturnCard, skill); }

        private VfxBase CallLeaveHandlers(Func<BattleCardBase, SkillProcessor, VfxBase> handlers, SkillProcessor skill)
        {
            var vfx = ParallelVfxPlayer.Create();
            if (handlers != null)
            {
                foreach (Func<BattleCardBase, SkillProcessor, VfxBase> handler in handlers.GetInvocationList())
                {
                    VfxBase result = handler(this, skill);
                    if (result != null)
                        vfx.Register(result);
                }
            }
            return vfx;
        }

        /// <summary>The resource manager the card's view loads its art with.</summary>
        public IBattleResourceMgr ResourceMgr
        {
            get { return _buildInfo.ResourceMgr as IBattleResourceMgr; }
        }

        /// <summary>The card is being drawn (its draw effect is playing).</summary>
        public bool IsOnDraw { get; private set; }

        /// <summary>The draw effect of the card starts.</summary>
        public event Action OnStartDraw;

        public void SetOnDraw(bool isOnDraw)
        {
            IsOnDraw = isOnDraw;
            if (isOnDraw)
                RecordDrawOpen();
            if (isOnDraw && OnStartDraw != null)
            {
                OnStartDraw();
            }
        }

        /// <summary>Seconds a drawn card takes to reach its place.</summary>
        private const float DRAW_MOVE_TIME = 0.3f;

        /// <summary>
        /// The draw animation: the card's object shows and moves to the position (local to its
        /// parent); the card counts as being drawn until it arrives.
        /// </summary>
        public VfxBase Draw(Vector3 toPosition)
        {
            var view = BattleCardView;
            if (view == null || view.GameObject == null)
            {
                return NullVfx.GetInstance();
            }
            return SequentialVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    SetOnDraw(true);
                    view.GameObject.SetActive(true);
                    iTween.MoveTo(view.GameObject, iTween.Hash("position", toPosition, "time", DRAW_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                }),
                WaitVfx.Create(DRAW_MOVE_TIME),
                InstantVfx.Create(() =>
                {
                    view.GameObject.transform.localPosition = toPosition;
                    SetOnDraw(false);
                }));
        }

        /// <summary>The card is being moved by the player's finger.</summary>
        public bool IsOnMove { get; private set; }

        public void SetOnMove(bool isOnMove)
        {
            IsOnMove = isOnMove;
        }

        /// <summary>The detail shows this card's buff details (opened from the log).</summary>
        public bool IsShowBuffDetail { get; set; }

        /// <summary>The buffs, EP-free sources and detail labels last written to the replay.</summary>
        public List<BuffInfo> ReplayBuffInfoList { get; set; } = new List<BuffInfo>();

        public List<BattleCardBase> ReplayNoConsumeEpBuffInfoNameList { get; set; } = new List<BattleCardBase>();

        public List<NetworkBattleReceiver.ReplayBuffInfoLabel> ReplayBuffInfoLabelList { get; set; } = new List<NetworkBattleReceiver.ReplayBuffInfoLabel>();

        /// <summary>The values of the skill text and of the buff detail text last written to the replay.</summary>
        public List<int> ReplaySkillDescriptionValueList { get; set; } = new List<int>();

        public List<int> ReplayBuffDetailSkillDescriptionValueList { get; set; } = new List<int>();
    }
}
