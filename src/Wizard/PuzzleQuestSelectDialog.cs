/*
 * Builds a puzzle choice dialog. CreateDialog makes a closable large dialog, places a new object
 * carrying this component in it, and calls Setup. Setup lays out one row per puzzle of the group
 * info, with a button per difficulty. A click closes the dialog first and then hands the puzzle
 * and difficulty to the caller's callback. CreateDisplayData and CollectResourcePath are separate
 * static helpers: the first turns a group answer into display rows, and the second lists the asset
 * paths that a group's puzzles use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The puzzles of a group to choose from: a row per puzzle with its title and a button per
    /// difficulty; choosing one closes the dialog and hands the puzzle and difficulty on.
    /// </summary>
    public class PuzzleQuestSelectDialog : MonoBehaviour
    {
        /// <summary>A puzzle of a group as the player has played it.</summary>
        public class DisplayData
        {
            public PuzzleQuestData Data;
            public bool IsCleared;
        }

        /// <summary>
        /// This is the difficulty of the first button. Each later button in DIFFICULTY_BUTTONS gets
        /// one more, so the second, hard button reports 2.
        /// </summary>
        public const int DIFFICULTY_NORMAL = 1;

        [SerializeField] private GameObject _rowRoot = null;
        [SerializeField] private GameObject _rowPrefab = null;
        [SerializeField] private UILabel _titleLabel = null;

        /// <summary>
        /// The vertical step between rows: row i sits at y = -100 * i, so the third row (i = 2) is
        /// at -200.
        /// </summary>
        private const float ROW_HEIGHT = 100f;

        //! A row's button per difficulty, normal first.
        private static readonly string[] DIFFICULTY_BUTTONS = { "_normalButton", "_hardButton" };

        /// <summary>
        /// Setup assigns the group's DisplayDatas list itself, not a copy.
        /// </summary>
        public List<PuzzleQuestData> Puzzles { get; private set; } = new List<PuzzleQuestData>();

        /// <summary>
        /// The puzzles of a group answer (puzzle_data: [{puzzle_id, is_clear}]) that the master
        /// knows, in the answer's order; isPractice takes the practice puzzles' clear flag.
        /// </summary>
        public static List<DisplayData> CreateDisplayData(bool isPractice, JsonData puzzleData)
        {
            var list = new List<DisplayData>();
            // A null or non-array puzzle_data gives an empty list rather than an error.
            if (puzzleData == null || !puzzleData.IsArray)
            {
                return list;
            }
            for (int i = 0; i < puzzleData.Count; i++)
            {
                int id = puzzleData[i].GetValueOrDefault("puzzle_id", 0);
                PuzzleQuestData data = Data.Master.PuzzleQuestDataList.Find(x => x.Id == id);
                if (data == null)
                {
                    // Ids that the master list does not know are dropped, so the result can be
                    // shorter than the answer.
                    continue;
                }
                // A missing clear key counts as not cleared.
                string clearKey = isPractice ? "is_clear" : "is_quest_clear";
                list.Add(new DisplayData { Data = data, IsCleared = puzzleData[i].GetValueOrDefault(clearKey, false) });
            }
            return list;
        }

        //! The emblems and degrees of both sides of each puzzle.
        public static List<string> CollectResourcePath(List<PuzzleQuestData> puzzles)
        {
            var paths = new List<string>();
            foreach (PuzzleQuestData puzzle in puzzles)
            {
                paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(puzzle.PlayerEmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S));
                paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(puzzle.EnemyEmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S));
                paths.AddRange(DegreeHelper.GetDegreeResourceList(puzzle.PlayerDegreeId, DegreeHelper.DegreeType.SMALL, false));
                paths.AddRange(DegreeHelper.GetDegreeResourceList(puzzle.EnemyDegreeId, DegreeHelper.DegreeType.SMALL, false));
            }
            // Distinct removes repeated paths, such as one emblem used by several puzzles, so each
            // asset appears once.
            return paths.Distinct().ToList();
        }

        public static DialogBase CreateDialog(PuzzleQuestInfo info, Action<PuzzleQuestData, int> onSelect)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.L);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            var selectDialog = new GameObject("PuzzleQuestSelectDialog").AddComponent<PuzzleQuestSelectDialog>();
            dialog.SetObj(selectDialog.gameObject);
            // The dialog is closed before the caller's onSelect runs.
            selectDialog.Setup(info, (puzzle, difficulty) =>
            {
                dialog.Close();
                onSelect.Call(puzzle, difficulty);
            });
            return dialog;
        }

        private void Setup(PuzzleQuestInfo info, Action<PuzzleQuestData, int> onSelect)
        {
            Puzzles = info.DisplayDatas;
            // An empty title id gives an empty title instead of a system text lookup.
            _titleLabel.text = string.IsNullOrEmpty(info.TitleTextId) ? string.Empty : Data.SystemText.Get(info.TitleTextId);
            for (int i = 0; i < Puzzles.Count; i++)
            {
                PuzzleQuestData puzzle = Puzzles[i];
                GameObject row = NGUITools.AddChild(_rowRoot, _rowPrefab);
                row.SetActive(true);
                row.transform.localPosition = new Vector3(0f, -ROW_HEIGHT * i, 0f);
                UILabel label = row.GetComponentInChildren<UILabel>(true);
                if (label != null)
                {
                    label.text = puzzle.Title;
                }
                for (int b = 0; b < DIFFICULTY_BUTTONS.Length; b++)
                {
                    // This per-iteration copy gives each click handler its own difficulty. A
                    // lambda that captured b would see only the value b has after the loop ends.
                    int difficulty = DIFFICULTY_NORMAL + b;
                    // The row prefab needs direct children named exactly as in DIFFICULTY_BUTTONS,
                    // each with a UIButton.
                    row.transform.Find(DIFFICULTY_BUTTONS[b]).GetComponent<UIButton>().onClick.Add(new EventDelegate(() => onSelect(puzzle, difficulty)));
                }
            }
        }
    }
}
