using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Draws one bracket of a gathering tournament: a column of cells per round, each cell's line
    /// running to the cell its winner moves on to, and a watch button between the two players of a
    /// room being played. The player's own cell is marked and scrolled into view.
    /// </summary>
    public class TournamentController : MonoBehaviour
    {
        [SerializeField] private UIScrollView _scrollView = null;
        [SerializeField] private GameObject _cellRoot = null;
        [SerializeField] private TournamentCell _cellPrefab = null;
        [SerializeField] private TournamentWatch _watchPrefab = null;

        //! Distance between two rounds' columns, and between two cells of the first round.
        private const float COLUMN_WIDTH = 300f;
        private const float ROW_HEIGHT = 90f;

        private readonly List<TournamentWatch> _watches = new List<TournamentWatch>();

        public IEnumerator Setup(TournamentData data, TournamentCellData currentCell, GatheringInfo info, bool isVisible)
        {
            var cellOf = new Dictionary<TournamentCellData, TournamentCell>();
            var roundCells = new List<List<TournamentCell>>();
            for (int r = 0; r < data.Rounds.Count; r++)
            {
                TournamentRoundData round = data.Rounds[r];
                var cells = new List<TournamentCell>();
                // A round has half the cells of the one before, so each column is spread over
                // the height of the first.
                float space = ROW_HEIGHT * Mathf.Pow(2f, r);
                for (int c = 0; c < round.Cells.Count; c++)
                {
                    if (round.Cells[c] == null)
                    {
                        continue;
                    }
                    TournamentCell cell = NGUITools.AddChild(_cellRoot, _cellPrefab.gameObject).GetComponent<TournamentCell>();
                    cell.transform.localPosition = new Vector3(COLUMN_WIDTH * r, -(space * c + space * 0.5f), 0f);
                    cell.Setup(round.Cells[c]);
                    cell.SetYouMarkVisible(round.Cells[c] == currentCell);
                    cellOf[round.Cells[c]] = cell;
                    cells.Add(cell);
                }
                roundCells.Add(cells);
            }
            // The bracket opens at its start and the player's cell is brought to the middle of the view,
            // before a bracket of the other tab is hidden: a hidden view is not reset.
            _scrollView.ResetPosition();
            if (currentCell != null && cellOf.ContainsKey(currentCell))
            {
                Vector4 clip = _scrollView.panel.finalClipRegion;
                Vector3 at = _scrollView.transform.InverseTransformPoint(cellOf[currentCell].transform.position);
                _scrollView.MoveRelative(new Vector3(clip.x - at.x, clip.y - at.y, 0f));
                _scrollView.RestrictWithinBounds(true);
            }
            SetVisible(isVisible);
            // Lines need every cell placed.
            yield return null;
            foreach (var pair in cellOf)
            {
                if (pair.Key.IsTerminal || pair.Key.Parent == null || !cellOf.ContainsKey(pair.Key.Parent))
                {
                    continue;
                }
                pair.Value.SetLineEndTransform(cellOf[pair.Key.Parent].LeftConnectorTransform);
                pair.Value.UpdateLine();
            }
            for (int r = 0; r < data.Rounds.Count; r++)
            {
                foreach (TournamentWatchData watchData in data.Rounds[r].Watchs)
                {
                    TournamentWatch watch = NGUITools.AddChild(_cellRoot, _watchPrefab.gameObject).GetComponent<TournamentWatch>();
                    watch.Setup(watchData, roundCells[r], info);
                    watch.UpdatePosition();
                    _watches.Add(watch);
                }
            }
        }

        public void SetVisible(bool isVisible)
        {
            gameObject.SetActive(isVisible);
            foreach (var watch in _watches)
            {
                watch.SetEnable(isVisible);
            }
        }
    }
}
