/*
 * Builds a dialog of tribe toggles for filtering cards. Create makes the dialog frame, places the
 * prefab inside it, and passes in the tribes selected at first and the tribes to display. Start,
 * which Unity runs later, then clones one toggle per displayed tribe from a hidden template. Every
 * toggle change raises OnChange, and callers read the current choice through GetAllSelectType.
 */
namespace Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cute;
    using UnityEngine;

    public class TypeFilterDialog : MonoBehaviour
    {
        const int DIALOG_PANEL_DEPTH = 15;

        [SerializeField] private TypeFilterSingle _singleOriginal = null;
        [SerializeField] private UIGrid _grid = null;
        [SerializeField] UIButton _resetButton = null;
        [SerializeField] UILabel _noTypeLabel = default;

        /// <summary>
        /// Holds every toggle created in Start, in enum order; the selection query and reset both
        /// walk this list.
        /// </summary>
        List<TypeFilterSingle> _allTypeList = new List<TypeFilterSingle>();
        List<CardBasePrm.TribeType> _firstSelectType;
        List<CardBasePrm.TribeType> _displayTypeList;

        public DialogBase Dialog { get; private set; }
        public Action OnChange { get; set; }

        public static TypeFilterDialog Create(GameObject prefab,
                List<CardBasePrm.TribeType> currentSelectType,
                List<CardBasePrm.TribeType> displayTypeList)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DIALOG_PANEL_DEPTH, false);
            dialog.SetTitleLabel(Data.SystemText.Get("Card_0057") /* 種族 */);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            GameObject obj = Instantiate(prefab);
            dialog.SetObj(obj);

            TypeFilterDialog filter = obj.GetComponent<TypeFilterDialog>();
            filter.Dialog = dialog;
            // These fields must be set here, before Start runs, because Start and AddType read
            // them.
            filter._firstSelectType = currentSelectType;
            filter._displayTypeList = displayTypeList;

            return filter;
        }

        void Start()
        {
            foreach (CardBasePrm.TribeType tribe in Enum.GetValues(typeof(CardBasePrm.TribeType)))
            {
                switch (tribe)
                {
                    case CardBasePrm.TribeType.ALL: continue;   // === ALLは除外
                    case CardBasePrm.TribeType.MAX: continue;   // === MAXは除外
                    default:
                        // A null display list means every tribe except ALL and MAX is shown.
                        if (_displayTypeList == null || _displayTypeList.Contains(tribe))
                            AddType(tribe);
                        break;
                }
            }
           
            _singleOriginal.gameObject.SetActive(false);
            UIEventListener.Get(_resetButton.gameObject).onClick = (g) => OnClickResetButton();
            
            // The no-type label appears only when no toggle was added to the grid.
            _noTypeLabel.gameObject.SetActive(!_grid.GetChildList().Any());
        }

        void AddType(CardBasePrm.TribeType tribe)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _singleOriginal.gameObject);
            obj.SetActive(true);

            TypeFilterSingle type = obj.GetComponent<TypeFilterSingle>();
            type.Initialize(tribe);
            // Preselected tribes are set before OnValueChange is attached, so the initial
            // selection does not raise OnChange.
            if (_firstSelectType.Contains(tribe))
                type.SetSelected();

            type.OnValueChange = () => OnChange.Call();
            _allTypeList.Add(type);
        }

        public List<CardBasePrm.TribeType> GetAllSelectType()
        {
            // Builds a new list on each call, in the order the toggles were created.
            List<CardBasePrm.TribeType> retList = new List<CardBasePrm.TribeType>();
            foreach (var type in _allTypeList)
            {
                if (type.IsSelected)
                    retList.Add(type.Type);
            }
            return retList;
        }

        void OnClickResetButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // OnChange is detached while the toggles are cleared, so any OnValueChange raised
            // during the reset does not reach it; the caller is notified once at the end.
            var cacheAction = OnChange;
            OnChange = null;
            foreach (var type in _allTypeList)
                type.Reset();
            OnChange = cacheAction;
            OnChange.Call();
        }

    }
}
