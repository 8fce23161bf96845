/*
 * Places a watch button between two bracket cells of a tournament round and lets the player join
 * that match's room as a spectator. Setup must run first: it stores the match data, finds the two
 * cells whose viewer ids match the match's two participants, hooks Watch to the button and keeps
 * the rule's battle parameter. UpdatePosition then centres the button between those cells, and
 * Watch starts a room join in watcher mode using the stored room id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard
{
    public class TournamentWatch : MonoBehaviour
    {
        [SerializeField]
        private UIButton _watchButton;

        [SerializeField]
        private UIPanel _panel;

        [SerializeField]
        private BoxCollider _collider;

        private Transform _cellTransform0;
        private Transform _cellTransform1;
        private BattleParameter _battleParameter;

        public TournamentWatchData Data { get; private set; }

        public void Setup(TournamentWatchData data, List<TournamentCell> roundCells, GatheringInfo info)
        {
            Data = data;
            // FirstOrDefault yields null when no cell has the viewer id, and reading transform on
            // null throws, so both participants must be among roundCells.
            _cellTransform0 = roundCells.FirstOrDefault(c => c.Data.ViewerId == data.ViewerId0).transform;
            _cellTransform1 = roundCells.FirstOrDefault(c => c.Data.ViewerId == data.ViewerId1).transform;
            // Each Setup call adds another delegate, so calling Setup twice makes one click run
            // Watch twice.
            _watchButton.onClick.Add(new EventDelegate(Watch));
            _battleParameter = info.Rule.BattleParameterInstance;
        }

        public void SetEnable(bool isEnabled)
        {
            _collider.enabled = isEnabled;
        }

        public void SetAlpha(float alpha)
        {
            _panel.alpha = alpha;
        }

        public void UpdatePosition()
        {
            // The midpoint of the two cells: cells at (0, 100) and (0, -100) place the button at
            // (0, 0).
            transform.localPosition = (_cellTransform0.localPosition + _cellTransform1.localPosition) * 0.5f;
        }

        public void Watch()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            var parameter = new RoomConnectController.InitializeParameter(RoomConnectController.PositionMode.WATCHER, _battleParameter, Data.RoomId.ToString());
            parameter.IsGathering = true;
            // The join coroutine runs on UIManager rather than on this object, so its lifetime
            // follows UIManager's object.
            UIManager.GetInstance().StartCoroutine(GatheringUtility.JoinRoom(parameter, ""));
        }
    }
}
