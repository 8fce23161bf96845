/*
 * Final title step, which picks the first view scene, switches to it and hides the title root
 * object. A pending battle recovery clears its flag and sets the battle type, with AI network
 * forced to RankBattle. Network types install a network battle manager and return early, without
 * changing scene or finishing. Solo types with a creator install a SingleBattleMgr and target the
 * Battle scene; otherwise recovery files are deleted. Tutorial progress, room recovery, login
 * bonus and free pack data then adjust the target scene.
 */
using Wizard.BattleMgr;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// 次のシーンへ（１回しか使われません：シーン切り替わり）
    /// </summary>
    public class NextSceneSwitcher : ITitleProc
    {
        private GameObject m_rootSceneObj;
        private MonoBehaviour m_coroutineObj;
        private UserTutorial m_tutorialInfo;
        private TutorialResultReporter m_tutorialReporter;
        private readonly BattleRecovery _battleRecovery;

        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NextSceneSwitcher(GameObject rootSceneObj, MonoBehaviour coroutineObj, BattleRecovery battleRecovery)
        {
            m_rootSceneObj = rootSceneObj;
            m_coroutineObj = coroutineObj;
            this._battleRecovery = battleRecovery;
        }

        public void Start()
        {
            // Read when the step starts, after the earlier steps have run, not in the constructor.
            m_tutorialInfo = Data.Load.data._userTutorial;

            Initialize();
        }


        public void Initialize()
        {
            UIManager.GetInstance();
            UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
            // Defaults to MyPage with a simple change unless a later check overrides it.
            UIManager.ViewScene nextViewScene = UIManager.ViewScene.MyPage;
            changeViewSceneParam.IsSimpleChange = true;

            if (UIManager.GetInstance().isBattleRecovery)
            {
                // The flag is cleared once consumed here.
                UIManager.GetInstance().isBattleRecovery = false;

                DataMgr.BattleType battleType = Battle.Recovery.RecoveryRecordManagerBase.GetRecoveryBattleType();

                if (GameMgr.GetIns().IsAINetwork)
                {
                    battleType = DataMgr.BattleType.RankBattle;
                }
                
                GameMgr.GetIns().GetDataMgr().m_BattleType = battleType;
                IBattleMgrContentsCreator recoveryBattleMgrContentsCreator = null;
                if (DataMgr.IsNetworkBattleType(battleType))
                {
                    recoveryBattleMgrContentsCreator = new RecoveryNetworkBattleMgrContentsCreator();
                    recoveryBattleMgrContentsCreator.RecoveryManager.Setup();
                    GameMgr.GetIns().SetBattleMgr(GameMgr.GetIns().IsAINetwork ? (BattleManagerBase) new AINetworkBattleManager(recoveryBattleMgrContentsCreator) : new NetworkStandardBattleMgr(recoveryBattleMgrContentsCreator));
                    // Returning here leaves IsFinished false and skips the scene change and the
                    // root deactivation.
                    return;
                }
                else
                {
                    // Null unless the player chose to resume a solo battle in the BattleRecovery
                    // dialog.
                    recoveryBattleMgrContentsCreator = _battleRecovery.SingleBattleRecoveryContentsCreator;
                    if (recoveryBattleMgrContentsCreator != null)
                    {
                        recoveryBattleMgrContentsCreator.RecoveryManager.Setup();
                        GameMgr.GetIns().SetBattleMgr(new SingleBattleMgr(recoveryBattleMgrContentsCreator));
                        nextViewScene = UIManager.ViewScene.Battle;
                    }
                    else
                    {
                        Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
                    }
                }
            }
            
            else
            {
                Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
            }

            // These checks run after battle recovery and can override it. For example, at
            // TUTORIAL_STEP0 the target becomes Prologue even if Battle was chosen above.
            if (m_tutorialInfo.tutorial_step != UserTutorial.TUTORIAL_END)
            {
                if (m_tutorialInfo.tutorial_step == UserTutorial.TUTORIAL_STEP0)
                {
                    nextViewScene = UIManager.ViewScene.Prologue;
                    changeViewSceneParam.BeforeOpening += OnChangePrologue;
                }

                else if (m_tutorialInfo.TutorialStep == UserTutorial.TUTORIAL_STEP_RECEIVE_GIFT || m_tutorialInfo.TutorialStep == UserTutorial.TUTORIAL_STEP_BUY_CARD_PACK)
                {
                    // The gift and card pack tutorial steps land on MyPage, which can still be
                    // diverted to login bonus or the free pack campaign below.
                    nextViewScene = UIManager.ViewScene.MyPage;
                }

                else
                {
                    // Any other unfinished tutorial step opens AreaSelect with a full change, and
                    // the story selection is prepared before it opens.
                    nextViewScene = UIManager.ViewScene.AreaSelect;
                    changeViewSceneParam.BeforeOpening += OnChangeAreaSelect;
                    changeViewSceneParam.IsSimpleChange = false;
                }
            }

            // Room recovery forces a full change and overrides every target chosen above with the
            // Room scene.
            if (UIManager.GetInstance().IsRoomRecovery)
            {
                changeViewSceneParam.IsSimpleChange = false;
            }

            if (UIManager.GetInstance().IsRoomRecovery)
            {
                nextViewScene = UIManager.ViewScene.Room;
            }
            else if (nextViewScene == UIManager.ViewScene.MyPage && Data.Load.data.IsExistLoginBonusData())
            {
                // Login bonus is checked before the free pack campaign, and only when the target
                // is still MyPage.
                nextViewScene = UIManager.ViewScene.LoginBonus;
            }
            else if (nextViewScene == UIManager.ViewScene.MyPage && Data.Load.data.IsExistFreeCardPackBoxData())
            {
                nextViewScene = UIManager.ViewScene.FreePackCampaign;
            }

            UIManager.GetInstance().ChangeViewScene(nextViewScene, changeViewSceneParam, null);

            if (changeViewSceneParam.IsSimpleChange)
            {
                // The extra lock count increment is made only for simple changes.
                UIManager.GetInstance().Force_Increment_LockCountChangeView();
            }

            m_rootSceneObj.SetActive(false);

            IsFinished = true;
        }

        private void OnChangePrologue(GameObject obj)
        {
            // BeforeOpening callback for the prologue: it moves on to AreaSelect afterwards and
            // does not use the class character.
            Prologue root = obj.GetComponent<Prologue>();

            root.SetNextScene(UIManager.ViewScene.AreaSelect);
            root.SetUseClassChar(false);
        }

        private void OnChangeAreaSelect(GameObject obj)
        {
            // The selection is stored on Data before its section and character are set, so those
            // values apply to the stored instance.
            Story.SelectedStoryInfo selectedStory = new Story.SelectedStoryInfo(Story.StoryEntranceType.MainStory);
            Data.SelectedStoryInfo = selectedStory;

            selectedStory.SetSection(StorySection.TUTORIAL_SECTION_ID);
            selectedStory.SetSectionChara(500008);
        }

        private void OnRequestTutorialFinish()
        {
            // Builds the first scene and loads asset bundles, then clears all views and opens
            // LoginBonus or MyPage before hiding the title root.
            ToolboxGame.SetUp.BuildFirstScene();

            UIManager.GetInstance().AssetBundleLoad(delegate ()
            {
                UIManager ui = UIManager.GetInstance();
                ui.setAssetBundleEnd(false);
                ui.DestroyViewAll();
                ui.ChangeViewScene(Data.Load.data.IsExistLoginBonusData() ? UIManager.ViewScene.LoginBonus : UIManager.ViewScene.MyPage, null, null);

                m_rootSceneObj.SetActive(false);
            });
        }
    }
}
