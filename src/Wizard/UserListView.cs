using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A scrolling list of players, one UserListViewPlate each with an action button (invite,
    /// cancel...), shown inside a screen (CreateView) or in a dialog (CreateDialog). The plates are
    /// built on the next frame, after the players' images have loaded, so the caller can still set
    /// OnSelect, PlateCustomize and PanelDepth after creating the list.
    /// </summary>
    public class UserListView : MonoBehaviour
    {
        [SerializeField] private UIScrollView _scrollView = null;
        [SerializeField] private UIPanel _panel = null;
        [SerializeField] private GameObject _plateRoot = null;
        [SerializeField] private UserListViewPlate _platePrefab = null;

        private const float PLATE_HEIGHT = 110f;

        private List<UserInfoBase> _userList;
        private string _buttonText;
        private readonly List<string> _loadedAssets = new List<string>();

        public DialogBase Dialog { get; private set; }

        //! Runs with the player of the row whose button was pressed.
        public Action<UserInfoBase> OnSelect { get; set; }

        //! Runs on each plate once it is filled, to add what the list's screen needs.
        public Action<UserListViewPlate, UserInfoBase> PlateCustomize { get; set; }

        public int PanelDepth
        {
            get { return _panel.depth; }
            set { _panel.depth = value; }
        }

        public static UserListView CreateView(GameObject original, GameObject parent, List<UserInfoBase> userList, Action<UserInfoBase> onSelect, string buttonText)
        {
            // The original is the screen's template: it stays out of view, its copy shown.
            original.SetActive(false);
            var view = NGUITools.AddChild(parent, original).GetComponent<UserListView>();
            view.gameObject.SetActive(true);
            view.Setup(userList, onSelect, buttonText);
            return view;
        }

        public static UserListView CreateDialog(GameObject dialogPrefab, List<UserInfoBase> userList, Action<UserInfoBase> onSelect, string buttonText)
        {
            var view = UnityEngine.Object.Instantiate(dialogPrefab).GetComponent<UserListView>();
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetObj(view.gameObject);
            view.Dialog = dialog;
            view.Setup(userList, onSelect, buttonText);
            return view;
        }

        private void Setup(List<UserInfoBase> userList, Action<UserInfoBase> onSelect, string buttonText)
        {
            _userList = userList;
            OnSelect = onSelect;
            _buttonText = buttonText;
            StartCoroutine(Build());
        }

        private IEnumerator Build()
        {
            var paths = new List<string>();
            foreach (var user in _userList)
            {
                paths.AddRange(user.GetUserAssetPathList());
            }
            _loadedAssets.AddRange(paths);
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(paths));
            for (int i = 0; i < _userList.Count; i++)
            {
                var plate = NGUITools.AddChild(_plateRoot, _platePrefab.gameObject).GetComponent<UserListViewPlate>();
                plate.gameObject.SetActive(true);
                plate.transform.localPosition = new Vector3(0f, -PLATE_HEIGHT * i, 0f);
                plate.Initialize(_userList[i], _buttonText);
                plate.OnAction = user => OnSelect?.Invoke(user);
                PlateCustomize?.Invoke(plate, _userList[i]);
            }
            _scrollView.ResetPosition();
        }

        private void OnDestroy()
        {
            if (_loadedAssets.Count > 0 && Cute.Toolbox.ResourcesManager != null)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            }
        }
    }
}
