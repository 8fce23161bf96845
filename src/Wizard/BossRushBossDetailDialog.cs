/*
 * Builds and fills the boss detail popup. Create instantiates the prefab, wraps it in a large
 * close-only dialog and calls Initialize. Initialize shows a loading indicator and starts a
 * coroutine that loads the boss's character thumbnail asset group. Only after that load does the
 * callback hide the indicator and fill in the texture, name, life, class styling and skill text.
 * Paths queued in _loadList are released in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
	public class BossRushBossDetailDialog : MonoBehaviour
	{
		[SerializeField] UISprite _classIcon;
		[SerializeField] UITexture _characterTexture;
		[SerializeField] UILabel _bossName;
		[SerializeField] UILabel _bossLife;
		[SerializeField] UILabel _skillDescLabel;
		[SerializeField] GameObject _keywordCollider;
		[SerializeField] UIScrollView _scrollView;
		[SerializeField] TextLineCreater _lineCreator;

		/// <summary>
		/// Must be set before LoadResources runs, because GetCharacterTexturePath reads CharacterId
		/// from it.
		/// </summary>
		BossRushLobbyBossData _bossData;
		/// <summary>
		/// Asset paths loaded for this dialog, kept so OnDestroy can release the same group.
		/// </summary>
		List<string> _loadList = new List<string>();

		/// <summary>
		/// The keyword panel list gets a higher depth than its dialog so it draws above it.
		/// </summary>
		const int KEYWORD_DIALOG_DEPTH = 20;
		const int KEYWORD_PANEL_DEPTH = 25;

		public static void Create(BossRushLobbyBossData bossData)
		{
			// The prefab must carry a BossRushBossDetailDialog component, or the Initialize call
			// below fails on a null result.
			GameObject dialog = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/BossRush/BossRushBossDetailDialog")) as GameObject;

			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
			dialogBase.SetSize(DialogBase.Size.L);
			dialogBase.SetTitleLabel(Data.SystemText.Get("BossRush_0004"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			dialogBase.SetObj(dialog);

			dialog.GetComponent<BossRushBossDetailDialog>().Initialize(bossData);
		}

		void Initialize(BossRushLobbyBossData bossData)
		{
			_bossData = bossData;

			UIManager.GetInstance().createInSceneCenterLoading();

			// ロード、パス取得からのセット
			StartCoroutine(LoadResources(()=>
				{
					UIManager.GetInstance().closeInSceneCenterLoading();

					// Runs inside the load callback, so the thumbnail is read only after its asset
					// group has finished loading.
					InitializeClassCharacter();
					InitializeDescLabel(bossData);
					_bossName.text = bossData.Name;
					_bossLife.text = bossData.Life.ToString();
					ClassCharaPrm.SetClassLabelSetting(_bossName, bossData.Class);
					_classIcon.spriteName = ClassCharaPrm.GetIconSpriteName(bossData.Class);
				}));
		}

		void InitializeDescLabel(BossRushLobbyBossData bossData)
		{
			// テキスト組み立て
			_skillDescLabel.SetWrapText(BattleCardBase.ConvertSkillDescriptionText(bossData.SkillDescText));

			UIEventListener.Get(_skillDescLabel.gameObject).onClick = (go) =>
			{
				OnClickDescLabel(bossData);
			};

			// 押された時、キーワードカラーが変わる
			UIEventListener.Get(_keywordCollider).onPress = (g, b) =>
			{
				Battle.View.BattlePlayerView.PressKeyWordColorChange(_skillDescLabel, b);
			};

			// キーワードをドラッグした場合
			UIEventListener.Get(_keywordCollider).onDragStart = (g) =>
			{
				Battle.View.BattlePlayerView.SetKeyWordLabelColor(_skillDescLabel, "[ffcd45]");
			};

			// スクロールビュー更新
			int line = Global.GetTextLineCount(_skillDescLabel.text);
			_lineCreator.ShowLines(line);
			_scrollView.ResetPosition();
		}

		void OnClickDescLabel(BossRushLobbyBossData bossData)
		{
			// Empty skill text returns before any keyword lookup or sound.
			if (bossData.SkillDescText.Length <= 0)
			{
				return;
			}

			// キーワードあるなら
			if (BossRushLobbyAbilityDetailDialog.HasKeyword(bossData.SkillDescText))
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);

				// キーワード説明オブジェクトの生成
				var keywordList = BattleKeywordInfoListMgr.GetKeywords(bossData.SkillDescText);
				DialogBase dialog = Battle.View.BattlePlayerView.CreateKeyPanel(_skillDescLabel, keywordList);
				dialog.SetPanelDepth(KEYWORD_DIALOG_DEPTH);
				// キーワードリストの深さ変更
				dialog.GetComponentInChildren<BattleKeywordInfoListMgr>().SetPanelDepth(KEYWORD_PANEL_DEPTH);
			}
		}

		void OnDestroy ()
		{
			// Releases the group loaded in LoadResources, then empties the list.
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadList);
			_loadList.Clear();
		}

		IEnumerator LoadResources(System.Action callBack)
		{
			_loadList.Add(GetCharacterTexturePath());

			// アセットバンドルダウンロード
			yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadList, null, true));

			Cute.EventExtension.Call(callBack);
		}

		string GetCharacterTexturePath(bool isFetch = false)
		{
			int charId = this._bossData.CharacterId;
			// Formats the id with at least two digits, so 7 becomes "07" and 123 stays "123".
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(charId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, isFetch);
		}

		void InitializeClassCharacter()
		{
			// Builds the path with isFetch true, unlike the default false used when queuing the
			// load. A result that is not a Texture leaves mainTexture null.
			_characterTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(GetCharacterTexturePath(true), true) as Texture;
		}
	}
}
