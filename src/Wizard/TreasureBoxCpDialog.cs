/*
 * Builds the treasure box campaign dialog, which shows the current box, the next grade's box, a
 * progress gauge toward that grade and a row of grade stars. CreateDialog makes the outer dialog
 * and instantiates this component's prefab. It wires the grade-up method button to hide the outer
 * dialog and open a detail dialog, which shows the outer dialog again when it closes, and then
 * calls SetData. SetData fills the labels and the gauge at once from Data.TreasureBoxCp. It then
 * loads the arena atlas asynchronously and assigns sprites only when the load finishes. The atlas
 * path is kept in _loadFileList so OnDestroy can release it.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard
{
    public class TreasureBoxCpDialog : MonoBehaviour
    {
        /// <summary>
        /// Set inside SetData's load callback, so it is null until the atlas has loaded.
        /// </summary>
        UIAtlas _arenaAtlas;
        /// <summary>
        /// Asset paths this instance loaded, released together in OnDestroy.
        /// </summary>
        List<string> _loadFileList = new List<string>();

        [SerializeField]
        UISprite _currentBoxSprite,
                 _nextBoxSprite,
                 _openedBoxSprite;

        [SerializeField]
        UISprite[] _gradeStepSprites;

        [SerializeField]
        UIGauge _gradeGauge;

        [SerializeField]
        UILabel _nextGradeLabel,
                _nextGradeNumLabel;

        [SerializeField]
        GameObject _openedBoxParts,
               _notOpenedBoxParts;

        [SerializeField]
        UISprite _gaugeBackground;

        [SerializeField]
        UIButton _treasureBoxGradeUpMethodButton;

        [SerializeField]
        UISprite _arrowSprite;

        /// <summary>
        /// Star sprites: the "on" sprite marks grades already reached and the "off" sprite marks
        /// the rest.
        /// </summary>
        const string GRADE_STAR_ON_SPRITE_NAME = "icon_diamond_mark_on";
        const string GRADE_STAR_OFF_SPRITE_NAME = "icon_diamond_mark_off";
        /// <summary>
        /// SetGaugeBackground fills {0} with the next grade, or with the max grade when there is no
        /// next grade.
        /// </summary>
        const string GRADE_GAUGE_NAME = "gauge_bg_scale_{0}";

        /// <summary>
        /// グレード進行順ゲージ値
        /// </summary>
        readonly float[][] _memory_value = new float[][]
        {
           new float[]{  },
           new float[]{  0 ,1  },
           new float[]{  0 ,0.156f ,0.33f ,0.503f ,0.676f ,0.848f ,1  },
           new float[]{  0 ,0.114f ,0.244f ,0.373f ,0.502f ,0.631f ,0.761f ,0.892f ,1  },
           new float[]{  0 ,0.087f ,0.192f ,0.294f ,0.397f ,0.5f ,0.605f ,0.709f ,0.812f ,0.917f ,1  }
        };

        /// <summary>
        /// Builds the grey-button outer dialog and puts a new instance of the layout prefab inside
        /// it. The returned dialog owns the child object through SetObj.
        /// </summary>
        public static DialogBase CreateDialog()
        {
            var systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonText(systemText.Get("TreasureBoxCp_0023"));
            dialog.SetTitleLabel(systemText.Get("TreasureBoxCp_0001"));

            // The component on the instantiated prefab carries the serialized references that the
            // button wiring and SetData below use.
            GameObject child = Instantiate<GameObject>(LoadPrefab("UI/layoutParts/TreasureBoxCpDialog"));
            var treasureBoxCpDialog = child.GetComponent<TreasureBoxCpDialog>();

            treasureBoxCpDialog._treasureBoxGradeUpMethodButton.onClick.Add(
            new EventDelegate(() =>
            {
                // The outer dialog is hidden so only the detail dialog shows; the OnClose handler
                // set in CreateDetailDialog shows it again.
                dialog.SetDisp(false);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                treasureBoxCpDialog.CreateDetailDialog(dialog);
            }));

            treasureBoxCpDialog.SetData();
            dialog.SetObj(child);
            return dialog;
        }

        /// <summary>
        /// Opens an OK-button dialog with the detail layout. Closing it restores parentDialog when
        /// one was given.
        /// </summary>
        void CreateDetailDialog(DialogBase parentDialog)
        {
            var systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetSize(DialogBase.Size.M);

            GameObject child = Instantiate<GameObject>(LoadPrefab("UI/layoutParts/TreasureBoxCpDetail"));
            dialog.SetTitleLabel(systemText.Get("TreasureBoxCp_0007"));
            dialog.SetObj(child);
            dialog.OnClose = () =>
            {
                if (parentDialog != null)
                {
                    parentDialog.SetDisp(true);
                }
            };

            // Outside a room the dialog is only shown; inside one the room also keeps a reference
            // to it.
            if (RoomBase.GetInstance() != null)
            {
                RoomBase.GetInstance().TreasureCpGradeUpConditionDialog = dialog;
            }
        }

        /// <summary>
        /// Loads the prefab into PrefabMgr by path and returns the object stored under that same
        /// path.
        /// </summary>
        static GameObject LoadPrefab(string path)
        {
            PrefabMgr prefabMgr = GameMgr.GetIns().GetPrefabMgr();
            prefabMgr.Load(path);
            return prefabMgr.Get(path);
        }

        public void SetData()
        {
            _openedBoxParts.SetActive(false);
            _notOpenedBoxParts.SetActive(false);

            var boxCp = Data.TreasureBoxCp;

            // NextGrade 0 means there is no next grade, so the gauge is full. Otherwise the row
            // for NextGrade is indexed by CurrentMemory: NextGrade 2 with CurrentMemory 3 gives
            // 0.503. Row 0 is empty, and CurrentMemory must stay within its row, for example 0 to
            // 6 for grade 2.
            _gradeGauge.Value = boxCp.NextGrade == 0 ? 1f : _memory_value[boxCp.NextGrade][boxCp.CurrentMemory];

            _nextGradeLabel.text = Data.SystemText.Get("TreasureBoxCp_0005");
            // The memory still needed for the next grade: MaxMemory 6 and CurrentMemory 2 show 4.
            int nextGradeNum = boxCp.MaxMemory - boxCp.CurrentMemory;
            _nextGradeNumLabel.text = Data.SystemText.Get("TreasureBoxCp_0027", nextGradeNum.ToString());

            SetGaugeBackground(boxCp.NextGrade, boxCp.MaxGrade);

            // The path fetched with false is the one loaded here and recorded for release. The
            // callback looks up the path again with true before reading the object.
            string atlasName = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Arena, null, false);
            _loadFileList.Add(atlasName);
            StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(atlasName, () =>
            {
                atlasName = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Arena, null, true);
                _arenaAtlas = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(atlasName, true, false).GetComponent<UIAtlas>();

                _currentBoxSprite.atlas = _arenaAtlas;
                _nextBoxSprite.atlas = _arenaAtlas;
                _openedBoxSprite.atlas = _arenaAtlas;
                _gaugeBackground.atlas = _arenaAtlas;
                _arrowSprite.atlas = _arenaAtlas;

                // An opened box shows only that box, greyed out. A closed box shows the current
                // box, an arrow and the next grade's box.
                if (boxCp.IsTreasureBoxOpened)
                {
                    // The box id comes from the current grade and follows a literal "0": id 3
                    // gives "box_2pick_03_open".
                    _openedBoxSprite.spriteName = string.Format("box_2pick_0{0}_open", TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[boxCp.CurrentGrade]);
                    UIManager.SetObjectToGrey(_openedBoxSprite.gameObject);
                    _openedBoxParts.SetActive(true);
                }
                else
                {
                    _currentBoxSprite.spriteName = string.Format("box_2pick_0{0}_close", TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[boxCp.CurrentGrade]);
                    _nextBoxSprite.spriteName = string.Format("box_2pick_0{0}_close", TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[boxCp.NextGrade]);
                    _arrowSprite.spriteName = "arrow";
                    _notOpenedBoxParts.SetActive(true);
                }

                for (int i = 0; i < _gradeStepSprites.Length; i++)
                {
                    _gradeStepSprites[i].atlas = _arenaAtlas;

                    // With CurrentGrade 2, stars 0 and 1 are lit and every later star is off.
                    if (i < boxCp.CurrentGrade)
                    {
                        _gradeStepSprites[i].spriteName = GRADE_STAR_ON_SPRITE_NAME;
                    }
                    else
                    {
                        _gradeStepSprites[i].spriteName = GRADE_STAR_OFF_SPRITE_NAME;
                    }
                }
            }));
        }

        void SetGaugeBackground(int nextGrade, int maxGrade)
        {
            // nextGrade 0 with maxGrade 4 gives "gauge_bg_scale_4"; nextGrade 3 gives
            // "gauge_bg_scale_3".
            int resourceNum = nextGrade == 0 ? maxGrade : nextGrade;
            _gaugeBackground.spriteName = string.Format(GRADE_GAUGE_NAME, resourceNum);
        }

        private void OnDestroy()
        {
            // Releases the atlas group loaded in SetData.
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
            _loadFileList.Clear();
        }
    }
}
