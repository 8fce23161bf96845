/*
 * Builds the rows of a settings dialog, such as toggles, sliders, grids, buttons and selects, from
 * prefabs, and connects each row's change callback to saved preferences, the sound manager or the
 * video hosting manager. CreateDialog clones a prefab that carries this component and calls
 * Create(type), which first runs the overridable parameterless Create and then adds the built-in
 * rows for non-NORMAL types. Only after that does it wrap the object in a DialogBase and store
 * that dialog in _dialogObject. Every row is registered under its ID in m_dicItems, so FindItem
 * and _SetItemToggleLooks can find other rows when one row changes. A sample voice clip is loaded
 * in Start and unloaded in OnDestroy, and the voice slider plays it when a drag ends.
 */
using UnityEngine;

namespace Wizard.Dialog.Setting
{
	//--------------------------
	// 設定画面のベースの基底クラス
	//--------------------------
	public class SettingBase : MonoBehaviour
	{
		//*-----------------------------------------
		// メインデータ取得系
		//*-----------------------------------------

		[SerializeField]
		private GameObject m_scrollView;

		/// <summary>
		/// Prefab that CreateToggle clones for each toggle row. The slider, grid, label, button and
		/// select prefab fields below play the same role for their own Create method.
		/// </summary>
		[SerializeField]
		private GameObject m_itemToggle;

		[SerializeField]
		private GameObject m_itemSlider;

		[SerializeField]
		private GameObject m_itemGrid;

		[SerializeField]
		private GameObject m_itemLabel;

		[SerializeField]
		private GameObject m_itemButton;

		[SerializeField]
		private GameObject _itemSelect;

		/// <summary>
		/// Lets subclasses reach the scroll view object. The video hosting rows use it as their
		/// parent, while the generic Create methods take the parent as an argument.
		/// </summary>
		protected GameObject SingleTabRoot => m_scrollView;

		/// <summary>
		/// Written by Create(Type) before any row is built and then used to choose which built-in
		/// rows are added.
		/// </summary>
		private Type m_type;

		//*-----------------------------------------
		// 列挙型
		//*-----------------------------------------
		/// <summary>
		/// ID
		/// </summary>
		public enum ID
		{
			/// <summary>
			/// サウンド
			/// </summary>
			SOUND,
			/// <summary>
			/// BGM
			/// </summary>
			BGM,
			/// <summary>
			/// SE
			/// </summary>
			SE,
			/// <summary>
			/// ボイス
			/// </summary>
			VOICE,
			/// <summary>
			/// 字幕表示
			/// </summary>
			MOVIE_SUBTITLES,

			// *バトル中メニューのみ* --------------------------------------------

			/// <summary>
			/// バトルエフェクト表示
			/// </summary>
			BATTLE_EFFECT_DISPLAY,

			/// <summary>
			/// リーダーアニメーション表示
			/// </summary>
			LEADER_ANIMATION_DISPLAY,

			/// <summary>
			/// モンスターアイコンの回避/被ダメージアイコンの表示
			/// </summary>
			PREDICTION_ICONS_DISPLAY,

			/// <summary>
			/// ターン終了確認 
			/// </summary>
			TURN_END_CONFIRM,

			/// <summary>
			/// ヒーローのスキルを発動せずターン終了確認
			/// </summary>
			TURN_END_WITHOUT_USING_HERO_SKILL_CONFIRM,

			/// <summary>
			/// 進化確認
			/// </summary>
			EVOLVE_CONFIRM,

			/// <summary>
			/// 固定使用コスト情報
			/// </summary>
			FIXEDUSE_COST_INFO,

			/// <summary>
			/// 相手メッセージ
			/// </summary>
			OPPONENT_MESSAGE_DISPLAY,

			/// <summary>
			/// 相手プレイヤーのデフォルトスキン表示
			/// </summary>
			OPPONENT_SHOW_DEFAULT_SKIN,

			/// <summary>
			/// ホイルカードアニメーション表示
			/// </summary>
			SHOW_FOIL_CARD_ANIMATION,
			// --------------------------------------------

			/// <summary>
			/// WSS有効設定
			/// </summary>
			SELECT_WSS,

			/// <summary>
			/// IPv6有効設定
			/// </summary>
			SELECT_IPV6,

			/// <summary>
			/// 購買時確認ダイアログ設定
			/// </summary>
			PURCHASE_ALERT,

			/// <summary>
			/// 画面縦固定
			/// </summary>
			SCREEN_FIX,

			/// <summary>
			/// 友達ルーム部屋主の招待確認
			/// </summary>
			INVITATION_FRIEND_ROOM,

			/// <summary>
			/// 対人戦 / 虹ダン対戦中 の招待確認 
			/// </summary>
			INVITATION_IN_BATTLE,

			/// <summary>
			/// ひとりで遊ぶ / 出勤ダンジョン / 魔導の塔 / チュートリアル フレンド申請
			/// </summary>
			INVITATION_IN_OFFLINE,

			/// <summary>
			/// フレンド申請があった場合の通知
			/// </summary>
			RECEIVED_FRIEND_APPLY,

			/// <summary>
			/// ステータス常に表示
			/// </summary>
			SHOW_PANEL_ALWAYS,

			/// <summary>
			/// ログ自動表示
			/// </summary>
			SHOW_SIDE_LOG,

			/// <summary>
			/// 融合カードプレイ演出
			/// </summary>
			SHOW_FUSION_CARD_PLAY_DIALOG,

			/// <summary>
			/// 自動送り
			/// </summary>
			AUTO_MESSAGE,

			/// <summary>
			/// SIMPLE STAGE
			/// </summary>
			SIMPLE_STAGE,
			
			// --------------------------------------------

			/// <summary>
			/// コラボレーションの効果音再生
			/// </summary>
			COLLABORATION_SOUND,

			// -------------------------------------------- デバッグ

			/// <summary>
			/// 輪っかステージを使用するかどうか(for DEBUG)
			/// </summary>
			USE_STAGE_SELECT,

			/// <summary>
			/// 輪っかステージ名(for DEBUG)
			/// </summary>
			STAGE_SELECT,

			/// <summary>
			/// 敵のプレイヤー名表示
			/// </summary>
			ENEMYNAME_DISPLAY,

			// -------------------------------------------- 動画共有プラグイン

			// 設定
			RECORD_MODE, // 録画モードをONにするかどうか
			RECORD_UPLOAD, // アップロードを必ず行うかどうか
			RECORD_WATCH, // 試聴画面の動画再生を行うかどうか

			// メニュー
			RECORD_PAUSE, // 一時停止
			RECORD_RESUME, // 再開
			RECORD_STOP, // 停止
			RECORD_FACECAMERA,
			RECORD_MICROPHONE,
			RECORD_MICROPHONE_GAIN,
			RECORD_PAUSE_IN_MENU,
			RECORD_BUTTON_GRID,

			// 投稿モード
			PUBLISH_MODE,

			// -------------------------------------------- PC版追加機能
			PLAY_SOUND_IN_BG,
			FULLSCREEN,
			RESOLUTION,
			FPS,
			QRCode,

			MOUSE_CONTROL,
			MOUSE_SHORTCUT_PLAY,
			MOUSE_SHORTCUT_EVOLUTION,
			MOUSE_SHORTCUT_DETAIL,
			BATTLE_DETAIL_PANEL_SIZE,
			SHOW_DETAIL_LEFT_AND_RIGHT,

			KEYBOARD_CONTROL,
			KEYBOARD_SHORTCUT_EVOLUTION,
			KEYBOARD_SHORTCUT_SPACE,

			PLAY_BGM_ON_OTHER_BGM,

			BATTLE_PASS_SHOW_RESULT
		}

		/// <summary>
		/// 設定ダイアログタイプ
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// With NORMAL, CreateDialog uses OptionSettingPrefab and Create(Type) adds no rows of
			/// its own, so all rows come from the subclass Create override. Every other value uses
			/// SettingPrefab.
			/// </summary>
			NORMAL, // 通常
			SCENARIO, // シナリオ再生時
			VIDEOHOSTING_SETTING_RECORD, // 動画共有プラグイン設定画面
			VIDEOHOSTING_SETTING_PUBLISH, // 動画共有プラグイン設定画面
			VIDEOHOSTING_MENU_RECORD, // 動画共有プラグインメニュー画面
			VIDEOHOSTING_MENU_PUBLISH // 動画共有プラグインメニュー画面
		}
		//*-----------------------------------------
		// メンバ変数
		//*-----------------------------------------
		private const string VOICE_NAME = "vo_test_01";

		/// <summary>
		/// Local position used for the title text of the video hosting child toggles (face camera,
		/// microphone, enemy name, pause in menu). It is protected so subclasses can line up their
		/// own child rows the same way.
		/// </summary>
		protected static readonly Vector3 CHILD_STATE_LABEL_POS = new Vector3(-297f, 0f, 0f);
		/// <summary>
		/// The publish mode and record mode toggles both use x = 80 for the state label and x = 275
		/// for the toggle. The play/pause and stop buttons both place their icon at x = -93 and
		/// their label at x = 20.
		/// </summary>
		private static readonly Vector3 PUBLISHMODE_STATELABEL_POS = new Vector3(80f, 0f, 0f);
		private static readonly Vector3 PUBLISHMODE_TOGGLE_POS = new Vector3(275f, 0f, 0f);
		private static readonly Vector3 RECORDMODE_STATELABEL_POS = new Vector3(80f, 0f, 0f);
		private static readonly Vector3 RECORDMODE_TOGGLE_POS = new Vector3(275f, 0f, 0f);
		private static readonly Vector3 SPRITE_POS_RECORD_PLAYPAUSE = new Vector3(-93f, 0f, 0f);
		private static readonly Vector3 SPRITE_POS_RECORD_STOP = new Vector3(-93f, 0f, 0f);
		private static readonly Vector3 LABEL_POS_RECORD_PLAYPAUSE = new Vector3(20f, 0f, 0f);
		private static readonly Vector3 LABEL_POS_RECORD_STOP = new Vector3(20f, 0f, 0f);

		/// <summary>
		/// Holds one row per ID. Dictionary.Add throws if the same ID is created twice on one
		/// instance, so every ID may be built only once per dialog.
		/// </summary>
		private System.Collections.Generic.Dictionary<ID, Item> m_dicItems = new System.Collections.Generic.Dictionary<ID, Item>();

		/// <summary>
		/// Stays null while Create runs. CreateDialog sets it only after the dialog has been built
		/// around this object.
		/// </summary>
		protected DialogBase _dialogObject = null;

		//*-----------------------------------------
		// 生成/解放
		//*-----------------------------------------

		/// <summary>
		/// SettingBaseが含まれたダイアログを作成
		/// </summary>
		/// <returns>ダイアログ</returns>
		public static DialogBase CreateDialog(Type type = Type.NORMAL)
		{
			SettingBase setting = null;

			// The prefab chosen here decides which subclass of SettingBase, and so which Create
			// override, builds the rows.
			if (type == Type.NORMAL)
			{
				// *バトル中メニュー時* ----------------------------

				setting = Instantiate(UIManager.GetInstance().OptionSettingPrefab);

				// ------------------------------------------------
			}
			else
			{
				setting = Instantiate(UIManager.GetInstance().SettingPrefab);
			}

			// Rows are built before the DialogBase exists, so row setup code must not depend on
			// _dialogObject.
			setting.Create(type);


			// *ダイアログオブジェクト生成* ----------------------------

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			// The dialog receives a fixed medium size, a title from the system text table and a
			// single OK button. The setting object is attached at its own current local position.
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0003"));
			dialog.SetObj(setting.gameObject, setting.transform.localPosition);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			// ------------------------------------------------

			setting.SettingDialogObject(dialog);

			// The caller owns the returned dialog. The setting component lives inside it and is
			// destroyed with it, which triggers OnDestroy and unloads the voice clip.
			return dialog;
		}

		/// <summary>
		/// Called by CreateDialog once the dialog is fully set up, so subclasses can reach the
		/// surrounding dialog after construction.
		/// </summary>
		public void SettingDialogObject(DialogBase dialog)
		{
			_dialogObject = dialog;
		}

		/// <summary>
		/// Start runs on the first frame after instantiation, which is later than CreateDialog. The
		/// clip is therefore loaded after the rows exist but before a user can drag the voice
		/// slider.
		/// </summary>
		void Start()
		{
			// ボイス読み込み
			GameMgr.GetIns().GetSoundMgr().LoadVoice(VOICE_NAME);
		}

		/// <summary>
		/// Hook for subclasses to add their own rows. Create(Type) calls it before appending any
		/// built-in rows.
		/// </summary>
		public virtual void Create()
		{

		}

		/// <summary>
		/// Sets the type, runs the subclass hook, then adds type-specific rows. For SCENARIO the
		/// order is auto message, subtitles, then the sound group, and rows are added as children
		/// in that order.
		/// </summary>
		public virtual void Create(Type type)
		{
			m_type = type;

			// The subclass rows are created first. If a subclass also creates AUTO_MESSAGE,
			// MOVIE_SUBTITLES or any sound ID, the SCENARIO branch below would add a duplicate key
			// and throw.
			Create();

			if (type != Type.NORMAL)
			{
				if (m_type == Type.SCENARIO)
				{
					CreateToggle_AutoMessage(isDispSeparatorLine: true);
					CreateToggle_MovieSubtitles(isDispSeparatorLine: true, parent: m_scrollView);
					CreateSoundItem(parent: m_scrollView);
				}
                else if (m_type == Type.VIDEOHOSTING_SETTING_RECORD)
                {
                    CreateVideoHostingSettingRecord();
                }
                else if (m_type == Type.VIDEOHOSTING_SETTING_PUBLISH)
                {
                    CreateVideoHostingSettingPublish();
                }
                else if (m_type == Type.VIDEOHOSTING_MENU_RECORD)
                {
                    CreateVideoHostingMenuRecord();
                }
                else if (m_type == Type.VIDEOHOSTING_MENU_PUBLISH)
                {
                    CreateVideoHostingMenuPublish();
                }
            }
		}

		/// <summary>
		/// スクロールバーをリセット
		/// </summary>
		protected void ResetScroll()
		{
			// Requires m_scrollView to carry a UIScrollView component. Subclasses call this after
			// adding or removing rows so the view returns to its start.
			m_scrollView.GetComponent<UIScrollView>().ResetPosition();
		}

		/// <summary>
		/// Virtual so subclasses can add cleanup. An override must call base to keep the voice clip
		/// unloaded.
		/// </summary>
		protected virtual void OnDestroy()
		{
			// ボイスアンロード
			GameMgr.GetIns().GetSoundMgr().UnloadVoice(VOICE_NAME);
		}

		/// <summary>
		/// サウンド系アイテムを生成する
		/// </summary>
		protected void CreateSoundItem(GameObject parent)
		{
			// The sound toggle and the voice slider show a separator line, while BGM and SE do
			// not, so the three sliders look like one block under the toggle.
			ItemToggle soundToggle = CreateToggle_Sound(isDispSeparatorLine: true, parent: parent);
			ItemSlider bgmSlider = AddSlider_BGM(isDispSeparatorLine: false, parent: parent);
			ItemSlider seSlider = AddSlider_SE(isDispSeparatorLine: false, parent: parent);
			ItemSlider voiceSlider = AddSlider_Voice(isDispSeparatorLine: true, parent: parent);

			// サウンドトグルにイベント登録
			soundToggle.AddChangeCallback(delegate
			{
				// The toggle reads true when sound is on, so each slider receives true then and
				// false when sound is muted. This runs only on change, not when the rows are first
				// built.
				bool mute = soundToggle.GetValue();
				bgmSlider.SetLooks(mute);
				seSlider.SetLooks(mute);
				voiceSlider.SetLooks(mute);
			});
		}

		/// <summary>
		/// IDに対応したアイテム検索
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>見つかった場合アイテム, 見つからない場合nullが戻る</returns>
		public Item FindItem(ID id)
		{
			// Returns null for an ID that was never created in this dialog. Callers must check for
			// null or cast with as.
			if (m_dicItems.ContainsKey(id) == false)
			{
				return null;
			}

			return m_dicItems[id];
		}

		/// <summary>
		/// アイテム生成 - トグル
		/// </summary>
		protected ItemToggle CreateToggle(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			// AddChild clones the prefab under parent. GetComponent returns null if the prefab
			// lacks ItemToggle, and the next line would then throw.
			ItemToggle item = NGUITools.AddChild(parent: parent, prefab: m_itemToggle).GetComponent<ItemToggle>();
			// The scroll view is always m_scrollView, even when the row is parented elsewhere.
			// Toggle, slider and select rows get it, but grid, button and label rows do not.
			item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			// The GameObject takes the enum name, for example ID.SOUND gives a row named "SOUND".
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			// Registers the row last, so an exception in the setup above leaves no dictionary
			// entry. A duplicate ID throws here after the child object has already been created.
			m_dicItems.Add(id, item);

			return item;
		}

		/// <summary>
		/// アイテム生成 - スライダー
		/// </summary>
		protected ItemSlider CreateSlider(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			ItemSlider item = NGUITools.AddChild(parent: parent, prefab: m_itemSlider).GetComponent<ItemSlider>();
			item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);

			return item;
		}

		/// <summary>
		/// アイテム生成 - グリッド
		/// </summary>
		protected ItemGrid CreateGrid(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			// Grid rows get no scroll view. Buttons can be parented inside a grid's UIGrid object,
			// as the record menu builders do.
			ItemGrid item = NGUITools.AddChild(parent: parent, prefab: m_itemGrid).GetComponent<ItemGrid>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);

			return item;
		}

		/// <summary>
		/// アイテム生成 - ボタン
		/// </summary>
		protected ItemButton CreateButton(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			// Button rows are registered like the others, so RECORD_PAUSE and RECORD_STOP can each
			// exist only once per dialog.
			ItemButton item = NGUITools.AddChild(parent: parent, prefab: m_itemButton).GetComponent<ItemButton>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);

			return item;
		}

		/// <summary>
		/// アイテム生成 - ラベル
		/// </summary>
		private ItemLabel CreateLabel(ID id, bool isDispSeparatorLine)
		{
			ItemLabel item = NGUITools.AddChild(parent: m_scrollView, prefab: m_itemLabel).GetComponent<ItemLabel>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);

			return item;
		}

		protected ItemSelect CreateSelect(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			// Same steps as CreateToggle, using the select prefab and the ItemSelect component.
			var item = NGUITools.AddChild(parent: parent, prefab: _itemSelect).GetComponent<ItemSelect>();
			item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);

			return item;
		}

		/// <summary>
		/// ◆実機のみ 画面を縦固定しない
		/// </summary>
		protected ItemToggle CreateToggle_ScreenFix(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SCREEN_FIX, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetTitleLabel(systemText.Get("OtherConfig_0011"));
			// The toggle starts from the saved DEVICE_ORIENTATION flag.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION));

			item.AddChangeCallback(delegate
			{
				// The flag is saved before SetDeviceOrientation is called, so the stored value
				// already matches the toggle when the UI manager applies the orientation.
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION, item.GetValue());
				UIManager.GetInstance().SetDeviceOrientation();
			});

			return item;
		}

		/// <summary>
		/// 動画字幕表示
		/// </summary>
		protected ItemToggle CreateToggle_MovieSubtitles(bool isDispSeparatorLine, GameObject parent)
		{
			ItemToggle item = CreateToggle(ID.MOVIE_SUBTITLES, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetTitleLabel(Data.SystemText.Get("OtherConfig_0063"));
			// Reads and writes the MOVIE_SUBTITLES flag directly. Nothing else reacts to a change
			// here.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES));

			item.AddChangeCallback(delegate
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES, item.GetValue());
			});

			return item;
		}

		/// <summary>
		/// サウンドON/OFF
		/// </summary>
		private ItemToggle CreateToggle_Sound(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SOUND, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetTitleLabel(systemText.Get("OtherConfig_0017"));
			// The saved flag stores mute, so the toggle shows the inverse. For example, a saved
			// SOUND_MUTE of true shows the toggle as off.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE) == false);

			item.AddChangeCallback(delegate
			{
				// Turning the toggle on gives mute = false. That value is saved and passed to
				// AllMute, so all sound is unmuted at once.
				bool mute = !item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOUND_MUTE, mute);
				GameMgr.GetIns().GetSoundMgr().AllMute(mute);
			});

			return item;
		}

		/// <summary>
		/// BGM
		/// </summary>
		private ItemSlider AddSlider_BGM(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();

			ItemSlider item = CreateSlider(ID.BGM, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetTitleLabel(systemText.Get("OtherConfig_0001"));
			// The start value comes from the sound manager's current volume, not from the
			// preference, while changes write to both.
			item.SetValue(soundMgr.GetBgmVolume());

			item.AddChangeCallback(delegate
			{
				float vol = item.GetValue();

				// The value is saved on every change event during a drag, not only when the drag
				// ends.
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BGM_VOLUME, vol);
				soundMgr.SetBgmVolume(vol);
			});

			return item;
		}

		/// <summary>
		/// SE
		/// </summary>
		private ItemSlider AddSlider_SE(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();

			ItemSlider item = CreateSlider(ID.SE, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetTitleLabel(systemText.Get("OtherConfig_0002"));
			item.SetValue(soundMgr.GetSeVolume());

			item.AddChangeCallback(delegate
			{
				float vol = item.GetValue();

				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.SE_VOLUME, vol);
				soundMgr.SetSeVolume(vol);
			});

			return item;
		}

		/// <summary>
		/// ボイス
		/// </summary>
		private ItemSlider AddSlider_Voice(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();

			ItemSlider item = CreateSlider(ID.VOICE, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetTitleLabel(systemText.Get("OtherConfig_0003"));
			// The voice slider follows the same pattern as BGM and SE, with one extra callback
			// below.
			item.SetValue(soundMgr.GetVoiceVolume());

			item.AddChangeCallback(delegate
			{
				float vol = item.GetValue();

				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.VOICE_VOLUME, vol);
				soundMgr.SetVoiceVolume(vol);
			});

			// スライダ値更新完了報告
			item.AddDragFinishedCallback(delegate ()
			{
				// Plays the sample clip loaded in Start only when the drag ends, so the new voice
				// volume is heard once instead of on every change. The 0.5f argument is passed
				// through unchanged.
				soundMgr.PlayVoiceScenario(VOICE_NAME, 0.5f);
			});

			return item;
		}

		/// <summary>
		/// ★シナリオ再生時のみ 自動送り
		/// </summary>
		private ItemToggle CreateToggle_AutoMessage(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.AUTO_MESSAGE, isDispSeparatorLine: isDispSeparatorLine, parent: m_scrollView);
			item.SetTitleLabel(systemText.Get("OtherConfig_0014"));
			// Always parented to m_scrollView and reads the AUTO_MESSAGE flag. Create(Type) adds
			// it only for SCENARIO.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE));

			item.AddChangeCallback(delegate
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.AUTO_MESSAGE, item.GetValue());
			});

			return item;
		}

		/// <summary>
		/// 動画共有プラグイン設定 設定画面(動画録画)生成
		/// </summary>
		private void CreateVideoHostingSettingRecord()
		{
		}

		/// <summary>
		/// 動画共有プラグイン設定 設定画面(動画投稿)生成
		/// </summary>
		private void CreateVideoHostingSettingPublish()
		{
        }

		/// <summary>
		/// 動画共有プラグイン設定 メニュー画面(動画録画)生成
		/// </summary>
		private void CreateVideoHostingMenuRecord()
		{
        }

		/// <summary>
		/// 動画共有プラグイン設定 メニュー画面(動画投稿時)生成
		/// </summary>
		private void CreateVideoHostingMenuPublish()
		{
        }

		#region シーン別メニュー構成
		/// <summary>
		/// 【ニコニコ動画投稿モード】設定画面 - 動画投稿設定 生成
		/// </summary>
		private void CreateSetting_Publish_NicoNico()
		{
			CreateToggle_PublishMode(isDispSeparatorLine: true);
			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);
		}
		/// <summary>
		/// 【ニコニコ動画録画モード】設定画面 - 動画共有プラグイン設定
		/// </summary>
		private void CreateSetting_Record_NicoNico()
		{
			CreateToggle_RecordMode(isDispSeparatorLine: true);
			CreateToggle_RecordFaceCamera(isDispSeparatorLine: true);
			CreateToggle_RecordMicrophone(isDispSeparatorLine: true);
			CreateToggle_RecordPauseInMenu(isDispSeparatorLine: true);

			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);
		}

		/// <summary>
		/// 【ニコニコ動画録画モード】メニュー画面 - ボタン生成
		/// </summary>
		private void CreateMenu_Record_NicoNico_iOS()
		{
			ItemGrid gridRecordButton = CreateGrid_RecordButton(isDispSeparatorLine: true);
			CreateButton_RecordPlayPause(false, gridRecordButton.GetUIGrid().gameObject);
			CreateButton_RecordStop(isDispSeparatorLine: false, parent: gridRecordButton.GetUIGrid().gameObject);

			CreateToggle_RecordPauseInMenu(isDispSeparatorLine: true);
			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);

			CreateSlider_RecordMicrophoneGain(isDispSeparatorLine: false);
		}

		/// <summary>
		/// 【EveryPlay iOS動画録画モード】設定画面 - 動画共有プラグイン設定
		/// </summary>
		private void CreateSetting_Record_EveryPlay_iOS()
		{
			CreateToggle_RecordMode(isDispSeparatorLine: true);
			CreateToggle_RecordFaceCamera(isDispSeparatorLine: true);
			CreateToggle_RecordMicrophone(isDispSeparatorLine: true);
			CreateToggle_RecordPauseInMenu(isDispSeparatorLine: true);

			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);
		}

		/// <summary>
		/// 【EveryPlay Android動画録画モード】設定画面 - 動画共有プラグイン設定
		/// </summary>
		private void CreateSetting_Record_EveryPlay_Android()
		{
			CreateToggle_RecordMode(isDispSeparatorLine: true);
			CreateToggle_RecordPauseInMenu(isDispSeparatorLine: true);

			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);
		}

		/// <summary>
		/// 【EveryPlay iOS動画録画モード】メニュー画面 - ボタン生成
		/// </summary>
		private void CreateMenu_Record_EveryPlay_iOS()
		{
			ItemGrid gridRecordButton = CreateGrid_RecordButton(isDispSeparatorLine: true);
			CreateButton_RecordPlayPause(false, gridRecordButton.GetUIGrid().gameObject);
			CreateButton_RecordStop(isDispSeparatorLine: false, parent: gridRecordButton.GetUIGrid().gameObject);

			CreateToggle_RecordPauseInMenu(isDispSeparatorLine: true);
			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);
		}

		/// <summary>
		/// 【EveryPlay Android動画録画モード】メニュー画面 - ボタン生成
		/// </summary>
		private void CreateMenu_Record_EveryPlay_Android()
		{
			ItemGrid gridRecordButton = CreateGrid_RecordButton(isDispSeparatorLine: true);
			CreateButton_RecordPlayPause(false, gridRecordButton.GetUIGrid().gameObject);
			CreateButton_RecordStop(isDispSeparatorLine: false, parent: gridRecordButton.GetUIGrid().gameObject);

			CreateToggle_RecordPauseInMenu(isDispSeparatorLine: true);
			CreateToggle_EnemyNameDisplay(isDispSeparatorLine: true);
		}
		#endregion


		/// <summary>
		/// ◆敵のプレイヤー名を表示する
		/// </summary>
		private ItemToggle CreateToggle_EnemyNameDisplay(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			// The video hosting rows all go under SingleTabRoot, and the enemy name row is
			// registered as ENEMYNAME_DISPLAY so the record and publish mode toggles can grey it
			// out.
			ItemToggle item = CreateToggle(ID.ENEMYNAME_DISPLAY, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0013"));
			// Shifts the title to CHILD_STATE_LABEL_POS and turns off the row's button, like the
			// other child options.
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			// The state is kept through VideoHostingUtil's option flags rather than a
			// PlayerPrefsWrapper key.
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.EnemyNameDisplay));

			item.AddChangeCallback(delegate
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.EnemyNameDisplay, item.GetValue());
			});

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグインを録画モードで動作するか設定
		/// </summary>
		private ItemToggle CreateToggle_RecordMode(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_MODE, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0006"));
			item.SetStateText(systemText.Get("VideoHosting_0010"), systemText.Get("VideoHosting_0011"));
			item.SetActive_StateText(true);
			item.SetButtonEnable(false);
			item.SetToggleLocalPos(RECORDMODE_TOGGLE_POS);
			item.SetStateTextLocalPos(RECORDMODE_STATELABEL_POS);
			item.SetSpriteONName("btn_check_03_on");
			item.SetSpriteOFFName("btn_check_03_off");
			// Shows the current record mode. The ON and OFF state texts come from
			// VideoHosting_0010 and VideoHosting_0011.
			item.SetValue(VideoHostingUtil.GetRecordModeEnable());

			item.AddChangeCallback(delegate
			{
				// Turning record mode on also turns publish mode off. Turning it off leaves
				// publish mode unchanged.
				bool isNormal = item.GetValue();
				VideoHostingUtil.SetRecordModeEnable(isNormal);
				if (isNormal)
				{
					// Only the stored publish flag is cleared here. A publish mode row in the same
					// dialog keeps its shown value.
					VideoHostingUtil.SetPublishModeEnable(false);
				}
				// The dependent rows are greyed or restored to match the new value. IDs not built
				// in this dialog are skipped by _SetItemToggleLooks.
				_SetItemToggleLooks(ID.RECORD_FACECAMERA, isNormal);
				_SetItemToggleLooks(ID.RECORD_MICROPHONE, isNormal);
				_SetItemToggleLooks(ID.ENEMYNAME_DISPLAY, isNormal);
				_SetItemToggleLooks(ID.RECORD_PAUSE_IN_MENU, isNormal);

				// The HUD check runs after the mode flags are saved, so it sees the new record and
				// publish state. The camera and microphone status is then sent with record mode
				// taken into account.
				VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home);
				UpdateRecordingFaceCameraStatus();
			});

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグイン(一時停止/再生ボタン)
		/// </summary>
		private ItemButton CreateButton_RecordPlayPause(bool isDispSeparatorLine, GameObject parent)
		{
			ItemButton item = CreateButton(ID.RECORD_PAUSE, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			// The button background uses the btn_common_04_m sprites, and the label and icon are
			// then set from the current recording state.
			item.SetSpriteName("btn_common_04_m_off", false, false);
			item.SetSpriteNameOnPress("btn_common_04_m_on");
			item.SetActive_SpriteOnButton(true);
			ChangeSpriteNameRecordPlayPause(item);
			item.SetLabelPos(LABEL_POS_RECORD_PLAYPAUSE);
			item.SetSpriteOnButtonPos(SPRITE_POS_RECORD_PLAYPAUSE);

			item.AddChangeCallback(delegate
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				// Pauses only while recording and not already paused. In every other case,
				// including when nothing is recording, it resumes and closes the newest dialog.
				if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause())
				{
					SingletonMonoBehaviour<VideoHostingManager>.instance.PauseRecording();
				}
				else
				{
					// The latest dialog is closed only on resume, so the menu stays open after a
					// pause.
					SingletonMonoBehaviour<VideoHostingManager>.instance.ResumeRecording();
					UIManager.GetInstance().CloseLatestDialog();
				}

				// Refreshes after the call. For example, pressing while recording pauses, and the
				// button then shows VideoHosting_0031 with the resume icon.
				ChangeSpriteNameRecordPlayPause(item);
			});

			return item;
		}

		private void ChangeSpriteNameRecordPlayPause(ItemButton item)
		{
			// The same test as the click handler. An active, unpaused recording shows
			// VideoHosting_0030 with the stop icon, and any other state shows VideoHosting_0031
			// with the resume icon.
			if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause())
			{
				item.SetValue(Data.SystemText.Get("VideoHosting_0030"));
				item.SetSpriteOnButtonName("icon_button_rec_stop", false);
			}
			else
			{
				item.SetValue(Data.SystemText.Get("VideoHosting_0031"));
				item.SetSpriteOnButtonName("icon_button_rec_resume", false);
			}
		}

		/// <summary>
		/// ◆動画共有プラグイン(停止ボタン)
		/// </summary>
		private ItemButton CreateButton_RecordStop(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			ItemButton item = CreateButton(ID.RECORD_STOP, isDispSeparatorLine: isDispSeparatorLine, parent: parent);
			item.SetValue(systemText.Get("VideoHosting_0020"));
			item.SetSpriteName("btn_common_02_m_off", false, false);
			item.SetSpriteNameOnPress("btn_common_02_m_on");
			item.SetSpriteOnButtonName("icon_button_rec_end", false);
			item.SetActive_SpriteOnButton(true);
			item.SetLabelPos(LABEL_POS_RECORD_STOP);
			item.SetSpriteOnButtonPos(SPRITE_POS_RECORD_STOP);

			item.AddChangeCallback(delegate
			{
				// When nothing is recording, the press does nothing, not even the button sound.
				if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording())
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
					SingletonMonoBehaviour<VideoHostingManager>.instance.StopRecording();
					// Whether the stop dialog allows upload depends on the current HUD scene. The
					// settings menu is closed through the HUD after that dialog is created.
					VideoHostingUtil.CreateDialogStopRecording(VideoHostingUtil.CheckHUDSceneUploadEnable(VideoHostingUtil.GetHUDScene()));
					UIManager.GetInstance().GetVideoHostingHUD().CloseSettingMenuDialog();
				}
			});

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグイン(前面カメラキャプチャON/OFF)
		/// </summary>
		private ItemToggle CreateToggle_RecordFaceCamera(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_FACECAMERA, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0015"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			// Reads the saved UseRecordingFaceCamera option flag. The microphone row below does
			// the same with UseRecordingMicrophone.
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera));

			item.AddChangeCallback(delegate
			{
				// The flag is saved first because UpdateRecordingFaceCameraStatus reads it back
				// from storage, not from the row.
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera, item.GetValue());
				UpdateRecordingFaceCameraStatus();
			});

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグイン(マイクキャプチャON/OFF)
		/// </summary>
		private ItemToggle CreateToggle_RecordMicrophone(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_MICROPHONE, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0016"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone));

			item.AddChangeCallback(delegate
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone, item.GetValue());
				UpdateRecordingFaceCameraStatus();
			});

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグイン(前面カメラ映像/マイク音源のキャプチャを行うか状態をAPIに渡す)
		/// </summary>
		private void UpdateRecordingFaceCameraStatus()
		{
			// Each capture flag is ANDed with record mode. For example, with record mode off and
			// the face camera flag on, isOnFaceCamera is false.
			bool isOnFaceCamera = VideoHostingUtil.GetRecordModeEnable() && VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera);
			bool isOnMicrophone = VideoHostingUtil.GetRecordModeEnable() && VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone);

			SingletonMonoBehaviour<VideoHostingManager>.instance.SetRecordingFaceCameraMicrophoneStatus(isOnFaceCamera, isOnMicrophone);
			// Every call also hides the face camera window, whatever the two flags are.
			SingletonMonoBehaviour<VideoHostingManager>.instance.SetFaceCameraWindowVisible(false);
		}

		/// <summary>
		/// ◆動画共有プラグイン(マイクゲイン)
		/// </summary>
		private ItemSlider CreateSlider_RecordMicrophoneGain(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemSlider item = CreateSlider(ID.RECORD_MICROPHONE_GAIN, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0033"));
			// Sets the slider to its normal look at creation. The value is the saved
			// VIDEOHOSTING_MICROPHONE_GAIN.
			item.SetLooks(true);
			item.SetValue(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.VIDEOHOSTING_MICROPHONE_GAIN));

			item.AddChangeCallback(delegate
			{
				float val = item.GetValue();
				// Each change is saved and passed straight to the video hosting manager, so the
				// gain applies while the slider is dragged.
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.VIDEOHOSTING_MICROPHONE_GAIN, val);
				SingletonMonoBehaviour<VideoHostingManager>.instance.SetRecordingMicrophoneGain(val);
			});

			return item;

		}

		/// <summary>
		/// ◆動画共有プラグイン(メニュー表示中に対戦を一時停止するか)
		/// </summary>
		private ItemToggle CreateToggle_RecordPauseInMenu(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_PAUSE_IN_MENU, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0017"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu));

			item.AddChangeCallback(delegate
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu, item.GetValue());
			});

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグイン(メニューボタングリッド)
		/// </summary>
		private ItemGrid CreateGrid_RecordButton(bool isDispSeparatorLine)
		{
			ItemGrid item = CreateGrid(ID.RECORD_BUTTON_GRID, isDispSeparatorLine: isDispSeparatorLine, parent: m_scrollView);
			// Lays out child buttons side by side 300 units apart. Callers parent the play/pause
			// and stop buttons to this grid's UIGrid object.
			item.SetArangement(UIGrid.Arrangement.Horizontal);
			item.SetCellWidth(300);

			return item;
		}

		/// <summary>
		/// ◆動画共有プラグインを動画投稿モードで動作するか設定
		/// </summary>
		private ItemToggle CreateToggle_PublishMode(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.PUBLISH_MODE, isDispSeparatorLine: isDispSeparatorLine, parent: SingleTabRoot);
			item.SetTitleLabel(systemText.Get("VideoHosting_0009"));
			item.SetStateText(systemText.Get("VideoHosting_0010"), systemText.Get("VideoHosting_0011"));
			item.SetActive_StateText(true);
			item.SetButtonEnable(false);
			item.SetToggleLocalPos(PUBLISHMODE_TOGGLE_POS);
			item.SetStateTextLocalPos(PUBLISHMODE_STATELABEL_POS);
			item.SetSpriteONName("btn_check_03_on");
			item.SetSpriteOFFName("btn_check_03_off");
			// Mirrors the record mode toggle, using the same state texts, sprites and positions
			// but the publish flag.
			item.SetValue(VideoHostingUtil.GetPublishModeEnable());

			item.AddChangeCallback(delegate
			{
				bool isNormal = item.GetValue();
				VideoHostingUtil.SetPublishModeEnable(isNormal);
				// Turning publish mode on clears record mode and resends the camera and microphone
				// status, which then becomes false for both because record mode is off.
				if (isNormal)
				{
					VideoHostingUtil.SetRecordModeEnable(false);
					UpdateRecordingFaceCameraStatus();
				}
				// Only the enemy name row depends on publish mode. The face camera, microphone and
				// pause rows are left as they are.
				_SetItemToggleLooks(ID.ENEMYNAME_DISPLAY, isNormal);

				VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home);
			});

			return item;
		}

		/// <summary>
		/// 指定IDに対応するアイテム状態更新(ラベル、トグル見た目)
		/// </summary>
		protected void _SetItemToggleLooks(ID id, bool isNormal)
		{
			// The as cast yields null both for a missing ID and for an ID whose row is not an
			// ItemToggle.
			ItemToggle item = FindItem(id) as ItemToggle;
			// Returns quietly when the row is missing or is not a toggle, so callers may name rows
			// that this dialog type never builds.
			if (null == item)
			{
				return;
			}

			item.SetToggleLooks(isNormal);
			item.SetLabelLooks(isNormal);
		}
	}
}
