using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard
{
    /// <summary>
    /// The class (leader) selection screen (UIManager.ViewScene.ClassSelectionPage): a button for
    /// each class. Opened for a practice battle (the deck is chosen already), the tapped class is
    /// the computer opponent's: its AI and deck are set, the practice start is sent and the battle
    /// opens. Opened for the story, the tapped leader's story is played: the chapter selection opens.
    /// </summary>
    public class ClassSelectionPage : UIBase
    {
        private const int CLASS_ID_START = 1;
        private const int CLASS_ID_END = 8;

        [SerializeField] private UIGrid _classButtonGrid;
        [SerializeField] private ClassSelectionButton _classButtonParts;

        private readonly List<ClassSelectionButton> _classButtons = new List<ClassSelectionButton>();
        private ClassSelectionPageParam _param;
        private bool _isDecided;

        protected override void onOpen()
        {
            base.onOpen();
            _param = UIManager.GetInstance().GetCurrentSceneParam<ClassSelectionPageParam>() ?? ClassSelectionPageParam.CreateStorySelect();
            _isDecided = false;
            bool isPractice = _param.Purpose == ClassSelectionPageParam.SelectionPurpose.Practice;
            if (_classButtons.Count == 0)
            {
                UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get(isPractice ? "MyPage_0009" : "Story_0017"),
                    isPractice ? UIManager.ViewScene.MyPage : UIManager.ViewScene.StorySelectionWorld);
                CreateClassButtons();
            }
            UIManager.GetInstance().OnReadyViewScene();
        }

        private void CreateClassButtons()
        {
            _classButtonParts.gameObject.SetActive(false);
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            for (int classId = CLASS_ID_START; classId <= CLASS_ID_END; classId++)
            {
                ClassCharaPrm chara = dataMgr.GetCharaPrmByClassId(classId, true);
                if (chara == null)
                {
                    continue;
                }
                GameObject buttonObject = NGUITools.AddChild(_classButtonGrid.gameObject, _classButtonParts.gameObject);
                buttonObject.name = "ClassButton" + classId;
                ClassSelectionButton button = buttonObject.GetComponent<ClassSelectionButton>();
                Texture texture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(chara.skin_id.ToString(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaButton, true), true);
                button.Init(chara, texture, OnClickClassButton, false, false, false);
                buttonObject.SetActive(true);
                _classButtons.Add(button);
            }
            _classButtonGrid.Reposition();
        }

        private void OnClickClassButton(ClassSelectionButton button)
        {
            // One tap decides; later taps wait for the next opening.
            if (_isDecided)
            {
                return;
            }
            _isDecided = true;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            if (_param.Purpose == ClassSelectionPageParam.SelectionPurpose.Practice)
            {
                StartPractice(button.ClassCharacterMasterData);
            }
            else
            {
                Data.SelectedStoryInfo.SetSectionChara(button.ClassCharacterMasterData);
                UIManager.GetInstance().ChangeViewScene(Data.SelectedStoryInfo.ChapterSelectionView);
            }
        }

        /// <summary>
        /// The practice opponent is the class's computer player (the AI's deck of that class, its
        /// leader, the practice field); the server is told the practice starts, then the battle opens.
        /// </summary>
        private void StartPractice(ClassCharacterMasterData enemyChara)
        {
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.SetEnemyCharaId(enemyChara.chara_id);
            dataMgr.SetSoroPlay3DFieldID(dataMgr.Practice3DfieldId);
            dataMgr.SetCurrentEnemyDeckDataFromAIDeck(enemyChara.class_id, dataMgr.m_EnemyAIDifficulty, dataMgr.m_EnemyAILogicLevel,
                dataMgr.m_EnemyAIMaxLife, -1, -1, -1, false);
            dataMgr.LoadEnemyClassData();
            PracticeStartTask task = new PracticeStartTask();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                param.IsShow_CardIntroduction = true;
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
            }));
        }
    }
}
