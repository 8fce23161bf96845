/*
 * Shows the bingo missions from a parsed BingoInfoData inside a closable dialog. Create wires the
 * dialog and a ResourceHandler, then Initialize stores the data and rebuilds the mission list;
 * closing the dialog unloads everything loaded through that handler.
 */
using UnityEngine;

namespace Wizard.Bingo
{
    public class BingoMissionDialog : MonoBehaviour
    {
        [SerializeField] GameObject _bingoMissionItemPrefab;
        [SerializeField] UIGrid _grid;
        [SerializeField] UIScrollView _scrollPanel;

        BingoInfoTask.BingoInfoData _bingoInfoData;
        ResourceHandler _resourceHandler;


        public static void Create(GameObject prefab, BingoInfoTask.BingoInfoData bingoData)
        {
            var manager = UIManager.GetInstance();

            var dialog = manager.CreateDialogClose(false, false);

            var dialogBingo = Instantiate(prefab).GetComponent<BingoMissionDialog>();
            // The handler is passed to every mission item and unloaded in OnClose.
            dialogBingo._resourceHandler = dialogBingo.gameObject.AddMissingComponent<ResourceHandler>();
            dialog.SetObj(dialogBingo.gameObject);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Bingo_0005"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.OnClose = () =>
            {
                dialogBingo._resourceHandler.UnloadAll();
            };
            
            // Initialization runs after the dialog is set up, so the items are built inside their
            // final parent.
            dialogBingo.Initialize(bingoData);
        }

        private void Initialize(BingoInfoTask.BingoInfoData bingoInfoData)
        {
            _bingoInfoData = bingoInfoData;
            UpdateMissionView();
        }

        private void UpdateMissionView()
        {
            // Existing items are destroyed first so repeated calls do not stack duplicates.
            NGUITools.DestroyChildren(_grid.transform);

            for (var i = 0; i < _bingoInfoData.MissionList.Count; i++)
            {
                var isLast = (i + 1) == _bingoInfoData.MissionList.Count;
                var item = NGUITools.AddChild(_grid.gameObject, _bingoMissionItemPrefab).GetComponent<AchievementWindowBase>();
                item.gameObject.SetActive(true);
                // The second argument is true for every item except the last one.
                item.SetBingoMission(_bingoInfoData.MissionList[i], !isLast, _resourceHandler);
            }

            // The grid is laid out before the scroll view resets, so the scroll position uses the
            // new item bounds.
            _grid.Reposition();
            _scrollPanel.ResetPosition();
        }

    }
}
