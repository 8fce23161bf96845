/*
 * Shows both status panels at battle start in one instant step, followed by a 0.5 second wait for
 * the EP display. The step shows PP and EP and plays the mana sound. It also keeps both panels
 * always visible, sets the deck counts to the maximum deck size minus the three opening hand
 * cards, sets the hand counts to three, and hides the choice-brave buttons on both sides.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 対戦開始時に双方の戦闘コストを表示するVFX
    /// </summary>
    public class PlayerAndEnemyReadyVfx : SequentialVfxPlayer
    {
        private const int INIT_HAND_CARD_NUM = 3;

        public PlayerAndEnemyReadyVfx(BattlePlayerBase battlePlayer, BattlePlayerBase battleEnemy)
        { 
            Register(InstantVfx.Create(() =>
            {
                bool isPlayerTurn;
                if (GameMgr.GetIns().IsWatchBattle)
                {
                    // In watch mode the first player comes from the network agent, where 0 means
                    // the player's side goes first; otherwise the player's own turn flag is used.
                    isPlayerTurn = (ToolboxGame.RealTimeNetworkAgent.GetIsFirstPlayer() == 0) ? true : false;
                }
                else
                {
                    isPlayerTurn = battlePlayer.IsSelfTurn;
                }

                battlePlayer.StatusPanelControl.ShowPpEp(isPlayerTurn, false, false, false);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_APPEAR_MANA, false);

                // 2ターン目はEPを通常色(紫)で開始する
                battleEnemy.StatusPanelControl.ShowPpEp(battleEnemy.EpTotal <= 2, false, false, false);

                battlePlayer.StatusPanelControl.ShowStatusPanelAlways();
                battleEnemy.StatusPanelControl.ShowStatusPanelAlways();

                // デッキ、ハンドの枚数はVFXが来る前に更新する
                battlePlayer.StatusPanelControl.SetDeck(battlePlayer.BattleMgr.GetMaxDeckCount(true) - INIT_HAND_CARD_NUM);
                battlePlayer.StatusPanelControl.SetHandCount(INIT_HAND_CARD_NUM);
                // The same split is applied to the enemy: with a maximum of 40, the deck shows 37
                // and the hand shows 3.
                battleEnemy.StatusPanelControl.SetDeck(battleEnemy.BattleMgr.GetMaxDeckCount(false) - INIT_HAND_CARD_NUM);
                battleEnemy.StatusPanelControl.SetHandCount(INIT_HAND_CARD_NUM);
                battlePlayer.BattleView.ShowChoiceBraveButton(false);
                battleEnemy.BattleView.ShowChoiceBraveButton(false);
            }));
            // EPの表示演出
            Register(WaitVfx.Create(0.5f));
        }
    }
}
