/*
 * Boots the game. A persistent MonoBehaviour sets language defaults, system text and framework
 * preferences, waits for the UI manager, then creates the game manager. A call to InitGameSetting
 * continues the chain: home BGM load, game manager init, resident card load, owned card table and
 * a deck request, ending by setting Global.IS_LOAD_ALLDONE. Update forwards every frame to the
 * game manager once it exists. Language choices are saved under LANG_SETTING, LANG_FONT and
 * LANG_SOUND_SETTING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cute;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

namespace Wizard
{
    public class SetUp : MonoBehaviour
    {
        private JsonReader defaultReader = null;
        /// <summary>
        /// Filled by SetNetworkManager on its first call; later calls keep that first value.
        /// </summary>
        private NetworkManager networkManager = null;

        [DllImport("CyCrypt", EntryPoint = "EncodePost")]
        public static extern string EncodePost(string input, string opt);

        [DllImport("CyCrypt", EntryPoint = "DecodePost")]
        public static extern string DecodePost(string input, string opt);

        [DllImport("CyCrypt", EntryPoint = "DestoryEncodeText")]
        public static extern void DestoryEncodeText();

        [DllImport("CyCrypt", EntryPoint = "DestoryDecodeText")]
        public static extern void DestoryDecodeText();


        /// <summary>
        /// Runs as a Unity coroutine. Its steps run in order, and InitGameManger is reached only
        /// after the UI manager exists.
        /// </summary>
        IEnumerator Start()
        {
            //シーンを破棄しない
            DontDestroyOnLoad(this);
            // Registered so other code can reach this instance through ToolboxGame.
            ToolboxGame.SetUp = this;

            // 一度もgame環境を設定していない場合
            if (string.IsNullOrEmpty(Toolbox.SavedataManager.GetString("LANG_SETTING", "")))
            {
                // Applies only when no text language has ever been saved. SetLanguageData, called
                // later, writes the saved value itself.
                CustomPreference.SetTextLanguage("Eng");
                CustomPreference.SetSoundLanguage("Eng");
            }

            // システムテキスト生成
            Data.SystemText = new SystemText();
            // Built before InitFrameWorkSettings because SetLanguageData, which runs inside it,
            // may rebuild the text for the device language.
            Data.SystemText.Initialize();

            InitFrameWorkSettings();
            Data.Initialize();

            // 汎用テキストを最も最初に読み込む.
            Data.SystemText.Initialize();

            // ダイアログ化されている Error番号に対しての文言 を取得
            Wizard.ErrorDialog.Dialog.Initialize();

            // Polls once per frame. If no UI manager ever appears, this coroutine keeps waiting
            // and the game manager is never created.
            while (ToolboxGame.UIManager == null)
            {
                yield return 0;
            }

            // GameMgrクラス実生成
            InitGameManger();

            Toolbox.SceneManager.SceneChangeParameter.KeepAssets = true;
        }

        /// <summary>
        /// フレームワーク設定処理
        /// </summary>
        public void InitFrameWorkSettings()
        {
            CustomPreference.SetScemeMode(CustomPreference.eSchemeType.Https);
            CustomPreference.SetScemeModeCDN(CustomPreference.eSchemeType.Https);
            CustomPreference.SetOptionalNodeSceme();

            // シグネチャ関連の設定
            CustomPreference.SetSignature("Shadowverse");

            // サーバーURLを設定
            CustomPreference.SetApplicationServerURL("api.game.example/game/");
            CustomPreference.SetResourceServerURL("resources.cdn.example/");
            CustomPreference.SetNodeServerURL("");
            CustomPreference.SetDeckBuilderServerURL("portal.game.example/api/v1/game_api/");
            CustomPreference.SetLocale("Eng");

            // A saved FRAMERATE of true selects 60 fps and false selects 30. The same value goes
            // to the quality manager and to Unity's target frame rate.
            int frameRate = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FRAMERATE) ? 60 : 30;
            Toolbox.QualityManager.SetFrameRate(frameRate);
            Application.targetFrameRate = frameRate;

            Toolbox.DeviceManager.SetVersionName();
            // カードシェーダーはUnloadしない.
            Toolbox.AssetManager.AddNoUnloadAssetGroupName("card_shader_common");
            Toolbox.AssetManager.AddNoUnloadAssetGroupName("card_foil");
            // エフェクトもUnloadしない
            Toolbox.AssetManager.AddNoUnloadAssetGroupName("effect_md_eff");

            // 仕方なくここで読み込む
            string textLanguage = Toolbox.SavedataManager.GetString("LANG_SETTING", "Eng");
            // With no saved voice setting, the voice default is derived from the text language,
            // which itself defaults to Eng.
            string voiceLanguage = Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage(textLanguage));


            string categoryNames = "";
            string[] categoryNameArray;

            // Joins the category names with commas and splits them back into an array. An empty
            // list yields one empty entry, because splitting an empty string returns a single
            // empty element.
            for (int i = 0; i < AssetBundleEditorTag.categoryNameList.Length; i++)
            {
                if (categoryNames != "")
                {
                    categoryNames += ",";
                }
                categoryNames += AssetBundleEditorTag.categoryNameList[i].name;
            }
            categoryNameArray = categoryNames.Split(',');

            Toolbox.AssetManager.SetCategoryList(categoryNameArray);
            Toolbox.AssetManager.createSavePath();
            Toolbox.AssetManager.createPackagePath();
            Toolbox.NetworkManager.NetworkUI = NetworkUI.GetInstance();

            //ソフトウェアリセット初期化
            SoftwareReset.setAction();

            // Preferenceが取得できたことを明示
            CustomPreference.isPreferenceComplete = true;

            // テキスト言語を設定
            CustomPreference.SetTextLanguage(textLanguage);
            // Applies the languages read above; SetLanguageData then replaces them only when no
            // text language has been saved.
            CustomPreference.SetSoundLanguage(voiceLanguage);
            SetLanguageData();

            Toolbox.NetworkManager.Certification();

            StartTitleCheckTask();
        }

        //称号取得チェックタスク
        private void StartTitleCheckTask()
        {
            // Every network check is skipped and Connect gets no callbacks, so the result of this
            // request is not read here.
            CheckSpecialTitleTask task = new CheckSpecialTitleTask();
            task.SkipAllNetworkChecks();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, null, null, null, true, false, false, true));
        }

        /// <summary>
        /// Starts the second stage of loading: it caches the network manager and starts the home
        /// BGM load that drives the rest.
        /// </summary>
        public void InitGameSetting()
        {
            SetNetworkManager();
            WaitSetUp();
        }

        private void InitGameManger()
        {
            // The instance must exist before CreateMgrIns, which receives this object as its game
            // object.
            GameMgr.CreateIns();
            GameMgr.GetIns().CreateMgrIns(gameObject);

            GameMgr.GetIns().GetSoundMgr().SetCueInfo();
            GameMgr.GetIns().GetSoundMgr().AssignSe();
            GameMgr.GetIns().GetSoundMgr().CreateBGMList();
        }

        private void WaitSetUp()
        {
            StartDownLoad();
        }

        private void StartDownLoad()
        {
            // Asset bundle loading starts only from the BGM load callback, so it waits for the
            // home BGM; if that callback never runs, loading stops here.
            GameMgr.GetIns().GetSoundMgr().LoadBGM(Bgm.BGM_TYPE.HOME, () =>
            {
                StartCoroutine(LoadAssetBundles());
            });
        }

        /// <summary>
        /// Shows a dialog that resets the game. Any open dialog is closed without a selection
        /// first, then a new dialog is built whose single gray button sends CommonResetGame to the
        /// UI manager's object.
        /// </summary>
        private void errorCallBack()
        {
            UIManager.GetInstance().isErrorProc = false;
            string titleText = Data.SystemText.Get("System_0020");
            if (UIManager.GetInstance().NowOpenDialog != null)
            {
                UIManager.GetInstance().NowOpenDialog.CloseWithoutSelect();
            }

            DialogBase OutView = UIManager.GetInstance().CreateDialogClose(true, false);
            OutView.SetFadeButtonEnabled(false);
            OutView.SetTitleLabel(titleText);
            OutView.SetText(Data.SystemText.Get("System_0021"), false);
            OutView.SetReturnMsg(UIManager.GetInstance().gameObject, "CommonResetGame", "",
                                "", "");
            OutView.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            OutView.SetButtonText(Data.SystemText.Get("System_0006"), null, null);

            UIManager.GetInstance().isRetryProc = false;
            while (!UIManager.GetInstance().isErrorProc)
            {
                return;
            }

            if (!UIManager.GetInstance().isRetryProc)
            {
                SoftwareReset.exec(null, false);
            }
        }

        private void SetNetworkManager()
        {
            if (networkManager == null)
            {
                networkManager = Toolbox.NetworkManager;
            }
        }
        
        public void BuildFirstScene()
        {
            PlayerStaticData.LoadUserEmblemTexture();
            PlayerStaticData.LoadUserCountryTexture();

            // Maps card id to owned count. A card id repeated in the list keeps the count of its
            // first entry, e.g. entries (100, 2) then (100, 3) give 100 → 2.
            IDictionary<int, int> ownCardData = new Dictionary<int, int>();

            //オーナーカード情報を生成する
            foreach (var card in Data.Load.data.UserCardList)
            {
                if (ownCardData.ContainsKey(card.card_id) == false)
                {
                    ownCardData.Add(card.card_id, card.number);
                }
            }

            GameMgr.GetIns().GetDataMgr().SetUserOwnCardData(ownCardData);
            LoadComplete();
        }

        private void LoadComplete()
        {
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            // Any tutorial step other than 100 takes the short path: a fixed character id is set
            // and loading is marked done without requesting decks.
            if (Data.Load.data._userTutorial.tutorial_step != 100)
            {
                dataMgr.SetPlayerCharaId(500008);
                Global.IS_LOAD_ALLDONE = true;
                return;
            }

            // Otherwise decks for every format are fetched, and the current deck is chosen in the
            // callback.
            DeckInfoTask task = new DeckInfoTask(false);

            task.SetParameter(Format.All);
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
            {
                bool isSet = false;
                var deckGroupListData = task.DeckGroupListData;

                // The first custom deck holding cards is used: its skin sets the character and its
                // card ids become the current deck.
                foreach (var deckData in deckGroupListData.GetDeckListByAttribute(DeckAttributeType.CustomDeck, Format.All))
                {
                    if (!deckData.IsNoCard())
                    {
                        dataMgr.SetPlayerCharaIdBySkinId(deckData.GetSkinId(false));
                        dataMgr.SetCurrentDeckData(deckData.GetCardIdList());
                        isSet = true;
                        break;
                    }
                }

                if (!isSet)
                {
                    // With no custom deck that holds cards, the first default deck is used. First
                    // throws if the answer lists no default deck.
                    var defaultDeck = deckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All).First();
                    dataMgr.SetPlayerCharaIdByClassId(defaultDeck.GetDeckClassID(), true);
                    dataMgr.SetCurrentDeckData(defaultDeck.GetCardIdList());
                }

                // Deck data is built and loading is marked done only inside the callback, after a
                // deck has been chosen.
                GameMgr.GetIns().BuildDeckData();
                Global.IS_LOAD_ALLDONE = true;
            }, null, null, true, false, true, true));
        }

        //アセットバンドル
        private IEnumerator LoadAssetBundles()
        {
            // GameMgr Init runs before the resident cards load, and the first scene is built only
            // after that coroutine completes.
            GameMgr.GetIns().Init();
            yield return StartCoroutine(UIManager.GetInstance().CardLoadResident());
            BuildFirstScene();
        }

        /// <summary>
        /// Ignores the result code and runs LoadComplete.
        /// </summary>
        private void OnUpdateDeckRequestFinished(NetworkTask.ResultCode error)
        {
            LoadComplete();
        }

        void Update()
        {
            // Skips frames until InitGameManger has created the game manager.
            if (GameMgr.GetIns() == null)
            {
                return;
            }
            GameMgr.GetIns().Update();
        }

        /// <summary>
        /// 言語切り替え設定
        /// 始めて起動したときだけ、この処理が通る
        /// </summary>
        private void SetLanguageData()
        {
            // Returns at once if a text language is already saved, so the rest runs only while
            // none has been stored.
            string lang = Toolbox.SavedataManager.GetString("LANG_SETTING", "");
            if (!string.IsNullOrEmpty(lang))
            {
                return;
            }

            string sType = Global.GetSystemLanguage();
            // A supported device language is saved along with its font and default voice and then
            // applied. The system text and resource path are rebuilt for it.
            if (Global.IsSupportedSystemLanguage(sType))
            {
                lang = Global.GetLanguageType(sType);
                Toolbox.SavedataManager.SetString("LANG_SETTING", lang);
                Toolbox.SavedataManager.SetString("LANG_FONT", Global.GetFontLangType(lang));
                Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage(lang));
                CustomPreference.SetTextLanguage(Toolbox.SavedataManager.GetString("LANG_SETTING", ""));
                CustomPreference.SetSoundLanguage(Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", ""));

                // テキストマスタ再生成
                Data.SystemText = new SystemText();
                Data.SystemText.Initialize();
                CustomPreference.createResourcePath();
            }

            // An unsupported device language leaves lang empty, and Eng is saved and applied
            // instead without rebuilding the system text.
            if (string.IsNullOrEmpty(lang))
            {
                Toolbox.SavedataManager.SetString("LANG_SETTING", "Eng");
                Toolbox.SavedataManager.SetString("LANG_FONT", Global.GetFontLangType(Global.LANG_TYPE.Eng.ToString()));
                Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage("Eng"));
                CustomPreference.SetTextLanguage(Toolbox.SavedataManager.GetString("LANG_SETTING", ""));
                CustomPreference.SetSoundLanguage(Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", ""));
            }
        }
    }
}
