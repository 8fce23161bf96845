/*
 * Tracks which UI atlases each view scene needs, loads their asset bundles and re-links sprites to
 * them. LoadCurrentScene turns the current scene into a set of AssetBundleNames, converts it to
 * bundle file names through GetAtlasPath and loads them asynchronously, then reads each atlas
 * object by its project path into _atlasList. Resident atlases are kept in a separate list that
 * GetAtlasList places ahead of the scene atlases, and AttachAtlas uses that combined order to give
 * atlas-less sprites the first atlas containing their sprite name. RemoveSceneAtlas and
 * OnDestroyView release bundles, and _isLoadFinish records whether a load has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard.Title;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// Atlas管理クラス
	/// </summary>
	public class UIAtlasManager
	{
		/// <summary>
		/// Each value maps in GetAtlasPath to one atlas folder and file name; Max has no case
		/// there, so with isload true it yields an empty path.
		/// </summary>
		public enum AssetBundleNames
		{
			MypageComon = 0,
			Battle = 1,
			BattleLang = 2,
			RoomMatch = 3,
			AreaSelect = 4,
			DeckEdit = 5,
			Arena = 6,
			Gacha = 7,
			Profile = 8,
			Ranking = 9,
			Friend = 10,
			CardFrame = 11,
			CardFramePhantom = 12,
			Tournament = 13,
			Quest = 14,
			Scenario = 15,
			Bingo = 16,
			RedEtherCampaign = 17,
			NeutralPopularityVote = 18,
			BossRush = 19,
			Max = 20,
		}

		/// <summary>
		/// Holds the atlases found during the last LoadCurrentScene; each new load clears it before
		/// refilling it.
		/// </summary>
		private List<UIAtlas> _atlasList = new List<UIAtlas>();
		/// <summary>
		/// Holds the atlases added by AddResidentAtlas; LoadCurrentScene never clears this list, so
		/// these atlases stay available to GetAtlasList across scene loads.
		/// </summary>
		private List<UIAtlas> _residentAtlasList = new List<UIAtlas>();

		/// <summary>
		/// Holds the bundle file names for the current load. UpdateAssetPathFromAssetBundleNames
		/// rebuilds it, and the first LoadCurrentScene creates it.
		/// </summary>
		private List<string> _loadPath;
		/// <summary>
		/// Set to true when a load's completion callback runs; while it is true, a LoadCurrentScene
		/// call that passes a callback skips loading entirely.
		/// </summary>
		private bool _isLoadFinish = false;

        /// <summary>
        /// Holds every atlas name whose bundle was loaded and has not yet been removed by
        /// RemoveSceneAtlas; OnDestroyView does not update it.
        /// </summary>
        private HashSet<AssetBundleNames> _loadedAtlasHash = new HashSet<AssetBundleNames>();

		//--------------
		//チュートリアル攻略判定
        private bool IsTutorialFinish()
        {
			//チュートリアル専用アトラス系を読み込ませるか判定
			if(Data.Load != null && Data.Load.data != null)
			{
				// Returns true only when load data exists and the tutorial step is anything other
				// than 100; missing load data gives false.
				if(Data.Load.data._userTutorial.tutorial_step != 100)
				{
		            return true;
				}
			}
			
			return false;
        }

       //--------------
		/// <summary>
		/// 今表示されているシーンのAssetBundleをロードする
		/// </summary>
		public void LoadCurrentScene(System.Action callback = null)
		{
			// If a load has already finished and a callback is supplied, the callback runs at once
			// and nothing is reloaded. A null callback falls through and reloads the current
			// scene.
			if (_isLoadFinish && callback != null)
			{
				callback();
				return;
			}
			// Both lists are emptied before every load, so atlases from a previous scene drop out
			// of _atlasList even when their bundles stay loaded.
			if ( _loadPath == null )
			{
				_loadPath = new List<string>();
				_atlasList = new List<UIAtlas>();
			}
			else
			{
				_loadPath.Clear();
				_atlasList.Clear();
			}

			//ロードしたいアトラスの名前のリストを作成
			HashSet<AssetBundleNames> assetBundleNameSet = GetLoadTargetSet(UIManager.GetInstance().GetCurrentScene());

			//チュートリアル判定に応じてエリア選択とバトルのアトラスを追加する
            if(IsTutorialFinish())
            {
                // GetLoadTargetSet builds a fresh set on each call, so these additions affect only
                // this load, and the HashSet ignores them when the scene already lists them.
                assetBundleNameSet.Add(AssetBundleNames.AreaSelect);
				assetBundleNameSet.Add(AssetBundleNames.Battle);
			}

			// Loading runs in two steps. First the bundles are requested by file name, such as
			// ui_battle.unity3d, and then, once the group has loaded, each atlas object is read by
			// its project path.
			UpdateAssetPathFromAssetBundleNames(assetBundleNameSet);
			// The completion lambda captures assetBundleNameSet, so it processes exactly the names
			// requested by this call.
			UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadPath, () => 
                {
                    foreach (AssetBundleNames next_asset_name in assetBundleNameSet)
                    {
                        // isload: true switches GetAtlasPath to project paths, so Battle gives
                        // Ui/TextureAtlas/BattleTextureAtlas/Battle; AddAssetObjList drops objects
                        // that lack a UIAtlas component.
                        UnityEngine.Object listData = ResourcesManager.LoadObject<GameObject>(GetAtlasPath(next_asset_name, isload: true), isCheckAssetOnly:true);
                        AddAssetObjList(listData);
                    }

					// The flag is set before the names are recorded and before the callback runs,
					// so code inside the callback already sees the load as finished.
					_isLoadFinish = true;

                    foreach (AssetBundleNames loaded_atlas_name in assetBundleNameSet)
                    {
                        _loadedAtlasHash.Add(loaded_atlas_name);
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                }
            , true));
		}

        public void RemoveSceneAtlas(UIManager.ViewScene inLeaveScene)
        {
            // Keeps the atlases that the given scene needs and releases the bundle of every other
            // loaded atlas.
            HashSet<AssetBundleNames> inLeaveSceneAtlasName = GetLoadTargetSet(inLeaveScene);

            // Example: with MypageComon and Arena loaded, passing TwoPick removes nothing, while
            // passing Room removes both. RoomMatch is not loaded here, because only names that are
            // already loaded are candidates.
            var removeAtlasHash =new HashSet<AssetBundleNames>(_loadedAtlasHash);
            removeAtlasHash.ExceptWith(inLeaveSceneAtlasName);

            // These paths use isload: false, so bundles are removed by file name, such as
            // ui_arena.unity3d, which is the form LoadCurrentScene loaded them by.
            var removeAtlasNames = new List<string>(removeAtlasHash.ToList().Count);
            foreach(var hash in removeAtlasHash)
            {
                removeAtlasNames.Add(GetAtlasPath(hash, isload: false));
            }

            // RemoveAssetGroup is skipped when there is nothing to remove.
            if(removeAtlasNames.Count > 0)
            {
                ResourcesManager.RemoveAssetGroup(removeAtlasNames);
            }

            // The removed names are then dropped from the loaded set. _atlasList is left
            // unchanged, so GetAtlasList can still return those atlases until the next
            // LoadCurrentScene.
            foreach(var loop_name in removeAtlasHash)
            {
                _loadedAtlasHash.RemoveWhere(x => 
                {
                    if(x == loop_name)
                    {
                        return true;
                    }
                    
                    return false;
                });
            }
        }

        /// <summary>
        /// Builds one of two path forms from an atlas name. With isload true it returns a project
        /// path under Ui/TextureAtlas, or under Uilang for BattleLang; otherwise it returns a
        /// bundle file name. A non-empty singlebundlename replaces the enum text as the last part
        /// of the path.
        /// </summary>
        public string GetAtlasPath(AssetBundleNames assetname, string singlebundlename = "", bool isload = false)
        {
            string _assetpath = "";

            //単体アトラス用のバンドル読み込みに一部対応している
            if(isload)
            {
                //プロジェクト内のパスで読み込めるように作っている
                //とても気をつける必要がある

                if(string.IsNullOrEmpty(singlebundlename))
                {
                    // Without singlebundlename, the file part is the enum name, so DeckEdit gives
                    // Ui/TextureAtlas/DeckEditTextureAtlas/DeckEdit; Max matches no case and
                    // returns an empty string.
                    switch (assetname)
                    {
                        case AssetBundleNames.MypageComon:
                            _assetpath = "Ui/TextureAtlas/MyPageSubTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Battle:
                            _assetpath = "Ui/TextureAtlas/BattleTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.BattleLang:
                            _assetpath = "Uilang/TextureAtlas/BattleLangTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.RoomMatch:
                            _assetpath = "Ui/TextureAtlas/RoomMatchAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.AreaSelect:
                            _assetpath = "Ui/TextureAtlas/AreaSelectTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.DeckEdit:
                            _assetpath = "Ui/TextureAtlas/DeckEditTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Arena:
                            _assetpath = "Ui/TextureAtlas/ArenaTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Gacha:
                            _assetpath = "Ui/TextureAtlas/GachaTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Profile:
                            _assetpath = "Ui/TextureAtlas/Profile/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Ranking:
                            _assetpath = "Ui/TextureAtlas/Ranking/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Friend:
                            _assetpath = "Ui/TextureAtlas/Friend/"+assetname.ToString();
                            break;
                        case AssetBundleNames.CardFrame:
                            _assetpath = "Ui/TextureAtlas/CardFrame/"+assetname.ToString();
                            break;
                        case AssetBundleNames.CardFramePhantom:
                            _assetpath = "Ui/TextureAtlas/CardFramePhantom/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Tournament:
                            _assetpath = "Ui/TextureAtlas/Tournament/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Quest:
                            _assetpath = "Ui/TextureAtlas/Quest/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Scenario:
                            _assetpath = "Ui/TextureAtlas/Scenario/"+assetname.ToString();
                            break;
                        case AssetBundleNames.Bingo:
                            _assetpath = "Ui/TextureAtlas/BingoTextureAtlas/"+assetname.ToString();
                            break;
                        case AssetBundleNames.RedEtherCampaign:
                            _assetpath = "Ui/TextureAtlas/RedEtherCampaign/"+assetname.ToString();
                            break;
                        case AssetBundleNames.NeutralPopularityVote:
                            _assetpath = $"Ui/TextureAtlas/PopularityVote/{assetname}";
                            break;
                        case AssetBundleNames.BossRush:
                            _assetpath = $"Ui/TextureAtlas/BossRush/{assetname}";
                            break;
                    }
                }
                else
                {
                    // This switch has no case for DeckEdit, CardFrame or CardFramePhantom, so
                    // those names combined with a singlebundlename return an empty string.
                    switch (assetname)
                    {
                        case AssetBundleNames.MypageComon:
                            _assetpath = "Ui/TextureAtlas/MyPageSubTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Battle:
                            _assetpath = "Ui/TextureAtlas/BattleTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.BattleLang:
                            _assetpath = "Uilang/TextureAtlas/BattleLangTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.RoomMatch:
                            _assetpath = "Ui/TextureAtlas/RoomMatchAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.AreaSelect:
                            _assetpath = "Ui/TextureAtlas/AreaSelectTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Arena:
                            _assetpath = "Ui/TextureAtlas/ArenaTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Gacha:
                            _assetpath = "Ui/TextureAtlas/GachaTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Profile:
                            _assetpath = "Ui/TextureAtlas/Profile/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Ranking:
                            _assetpath = "Ui/TextureAtlas/Ranking/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Friend:
                            _assetpath = "Ui/TextureAtlas/Friend/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Tournament:
                            _assetpath = "Ui/TextureAtlas/Tournament/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Quest:
                            _assetpath = "Ui/TextureAtlas/Quest/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Scenario:
                            _assetpath = "Ui/TextureAtlas/Scenario/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.Bingo:
                            _assetpath = "Ui/TextureAtlas/BingoTextureAtlas/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.RedEtherCampaign:
                            _assetpath = "Ui/TextureAtlas/RedEtherCampaign/"+singlebundlename.ToString();
                            break;
                        case AssetBundleNames.NeutralPopularityVote:
                            _assetpath = $"Ui/TextureAtlas/PopularityVote/{singlebundlename}";
                            break;
                        case AssetBundleNames.BossRush:
                            _assetpath = $"Ui/TextureAtlas/BossRush/{singlebundlename}";
                            break;
                    }
                }
            }
            else
            {
                //AssetBundle形式で生成時の名称に活用

                string ui_ = "ui_";

                string asset_or_single = "";

                // The bundle name is lowercased: BattleLang gives uilang_battlelang.unity3d, and
                // Arena gives ui_arena.unity3d.
                if (string.IsNullOrEmpty(singlebundlename))
                {
                    if (assetname == AssetBundleNames.BattleLang)
                    {
                        ui_ = "uilang_";
                    }
                    asset_or_single = assetname.ToString().ToLower();
                }
                else
                {
                    // For a single bundle, any name containing battlelang, in any letter case,
                    // gets the uilang_ prefix instead of ui_.
                    if (singlebundlename.ToString().ToLower().Contains("battlelang"))
                    {
                        ui_ = "uilang_";
                    }
                    asset_or_single = singlebundlename.ToString().ToLower();
                }

                _assetpath = ui_ + asset_or_single + ".unity3d";

            }

			return _assetpath;
        }

        /// <summary>
        /// 常駐UIアトラスを追加する
        /// </summary>
        /// <param name="atlasName"></param>
        public void AddResidentAtlas(AssetBundleNames atlasName)
        {
            // Looks up the atlas object at its project path and appends its UIAtlas component.
            // Adding the same atlas twice leaves two entries, which GetAtlasList collapses through
            // Union.
            string path =GetAtlasPath(atlasName, isload: true);
            GameObject atlasObject = ResourcesManager.LoadObject<GameObject>(path, isCheckAssetOnly:true);
            UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();
            _residentAtlasList.Add(atlas);
        }

        /// <summary>
        /// 常駐UIアトラスを削除する
        /// </summary>
        /// <param name="atlasName"></param>
        public void RemoveResidentAtlas(AssetBundleNames atlasName)
        {
            string name = atlasName.ToString();
            // Matches the first resident atlas whose object name equals the enum text, such as
            // Arena; each call removes at most one entry.
            int index = _residentAtlasList.FindIndex(atlas => atlas.name == name);
            // An unknown name logs an error and leaves the list unchanged.
            if (index < 0) {
                Debug.LogError("not found in resident atlas list : " + name);
                return;
            }
            _residentAtlasList.RemoveAt(index);
        }

		/// <summary>
		/// 指定シーンで必要なAssetBundle名のリストを返却する
		/// </summary>
		/// <param name="scene">対象シーン</param>
		/// <returns>今のシーンに必要なBundle名の配列</returns>
		private HashSet<AssetBundleNames> GetLoadTargetSet(UIManager.ViewScene scene)
		{
			//引数で渡されているシーンIDからアトラスリストを決定する

			HashSet<AssetBundleNames> targetSet = new HashSet<AssetBundleNames>();
			// A scene with no case here returns an empty set, so it loads nothing beyond the
			// tutorial additions, and RemoveSceneAtlas keeps nothing for it.
			switch ( scene )
			{
				case UIManager.ViewScene.MyPage:	
					targetSet.Add(AssetBundleNames.MypageComon);
					break;
				case UIManager.ViewScene.Battle: 			//同じ
				case UIManager.ViewScene.RankMatch:
					targetSet.Add(AssetBundleNames.Battle);
					targetSet.Add(AssetBundleNames.BattleLang);
					targetSet.Add(AssetBundleNames.Arena);
					break;
				case UIManager.ViewScene.Room:
					targetSet.Add(AssetBundleNames.RoomMatch);
					break;
				case UIManager.ViewScene.StorySelectPage:
				case UIManager.ViewScene.StorySelectionWorld:
				case UIManager.ViewScene.AreaSelect:
				case UIManager.ViewScene.StoryChapterSelectionFlowChart:
					targetSet.Add(AssetBundleNames.AreaSelect);
					break;
				case UIManager.ViewScene.RedEtherCampaignLobby:
					targetSet.Add(AssetBundleNames.AreaSelect);
					targetSet.Add(AssetBundleNames.RedEtherCampaign);
					break;
				case UIManager.ViewScene.DeckCardEdit: 		//同じ
				case UIManager.ViewScene.CardAllList:
				case UIManager.ViewScene.CardDestruct:
				case UIManager.ViewScene.SealedDeckEdit:
					targetSet.Add(AssetBundleNames.DeckEdit);
					break;
				case UIManager.ViewScene.TwoPick:
					targetSet.Add(AssetBundleNames.MypageComon);
					targetSet.Add(AssetBundleNames.Arena);
					break;
				case UIManager.ViewScene.Sealed:		//同じ
				case UIManager.ViewScene.Colosseum:
				case UIManager.ViewScene.CompetitionLobby:
					targetSet.Add(AssetBundleNames.Arena);
					break;
				case UIManager.ViewScene.SealedCardPackOpen:
				case UIManager.ViewScene.Gacha:
                case UIManager.ViewScene.BuildDeckPurchasePage:
				case UIManager.ViewScene.CardSleevePurchasePage:
                case UIManager.ViewScene.ClassSkinPurchasePage:
                    targetSet.Add(AssetBundleNames.Gacha);
					break;
				case UIManager.ViewScene.Bingo:
					targetSet.Add(AssetBundleNames.Bingo);
					targetSet.Add(AssetBundleNames.Quest);
					break;
				case UIManager.ViewScene.Profile:
				case UIManager.ViewScene.CrossoverPortal:
					targetSet.Add(AssetBundleNames.Profile);
					break;
				case UIManager.ViewScene.Ranking:
					targetSet.Add(AssetBundleNames.Ranking);
					break;
				case UIManager.ViewScene.Gathering:
					targetSet.Add(AssetBundleNames.Friend);
					targetSet.Add(AssetBundleNames.Ranking);
					targetSet.Add(AssetBundleNames.Tournament);
					break;
				case UIManager.ViewScene.Guild:
				case UIManager.ViewScene.Friend:
					targetSet.Add(AssetBundleNames.Friend);
					targetSet.Add(AssetBundleNames.Ranking);
					break;
				case UIManager.ViewScene.LotteryPage:
					targetSet.Add(AssetBundleNames.Arena);
					targetSet.Add(AssetBundleNames.Quest);
					break;
				case UIManager.ViewScene.QuestSelectionPage:
					targetSet.Add(AssetBundleNames.Quest);
					targetSet.Add(AssetBundleNames.BossRush);
					break;
				case UIManager.ViewScene.Scenario:
				case UIManager.ViewScene.Scenario2:
					targetSet.Add(AssetBundleNames.Scenario);
					break;
				case UIManager.ViewScene.NeutralPopularityVote:
					targetSet.Add(AssetBundleNames.NeutralPopularityVote);
					break;
				case UIManager.ViewScene.BossRushLobby:
					targetSet.Add(AssetBundleNames.BossRush);
					targetSet.Add(AssetBundleNames.Arena);
					targetSet.Add(AssetBundleNames.Quest);
					break;
				case UIManager.ViewScene.FreePackCampaign:
					targetSet.Add(AssetBundleNames.Arena);
					break;
			}

			return targetSet;
		}

		/// <summary>
		/// アセット名リストからパスリストに変換
		/// </summary>
		/// <param name="assetBundleNameSet"></param>
		private void UpdateAssetPathFromAssetBundleNames(HashSet<AssetBundleNames> assetBundleNameSet)
		{
			// Overwrites _loadPath with bundle file names, because GetAtlasPath defaults to isload
			// false; _loadPath must already exist, which LoadCurrentScene ensures.
			_loadPath.Clear();

			foreach (AssetBundleNames bundlename in assetBundleNameSet)
			{
				//AssetBundle名を取得する。
				string bundleString = GetAtlasPath(bundlename);
				//今回ロードしたいアセットバンドル名を追加しておく。
				_loadPath.Add(bundleString);
			}
		}

		/// <summary>
		/// Contentsを取得しそのアセットを全部Listに入れる
		/// </summary>
		/// <param name="listData"></param>
		private void AddAssetObjList(UnityEngine.Object listData)
        {
            try
            {
                // If listData is null or not a GameObject, this line throws and the exception is
                // swallowed, so that atlas is simply left out of _atlasList.
                UIAtlas prefab = ((GameObject)listData).GetComponent<UIAtlas>();
                if (prefab != null)
                {
                    _atlasList.Add(prefab);
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Because resident atlases come first, a resident atlas wins in AttachAtlas over a scene
		/// atlas that has a sprite with the same name; each call returns a new list.
		/// </summary>
		public List<UIAtlas> GetAtlasList()
        {
            // _residentAtlasList, _atlasListの順に要素を取得.
            // ただし, 重複要素は除外.
            return _residentAtlasList.Union(_atlasList).ToList();
        }

		//------------------------------
		/// <summary>
		/// ロード完了判定
		/// </summary>
		/// <returns></returns>
		public bool getAssetBundleEnd()
		{
			return _isLoadFinish;
		}

		public void setAssetBundleEnd(bool flag)
		{
			// Setting the flag to false makes the next LoadCurrentScene call reload even when it
			// passes a callback.
			_isLoadFinish = flag;
		}

		/// <summary>
		/// ViewControllerからシーンが開放される時に呼ばれる
		/// </summary>
		/// <param name="scene"></param>
		public void OnDestroyView(UIManager.ViewScene scene)
        {
			// Releases the bundles of the given scene's atlases but updates neither
			// _loadedAtlasHash nor _atlasList.
			HashSet<AssetBundleNames> targetSet = GetLoadTargetSet(scene);

			// シーンに対応するアトラスファイル解放
			foreach (AssetBundleNames atlaseName in targetSet)
			{
				// An empty singlebundlename with isload left false yields the bundle file name,
				// such as ui_arena.unity3d for Arena.
				string name = GetAtlasPath(atlaseName, "");
				AssetManager.UnloadAsset(name);
			}
		}

        /// <summary>
        /// Gives each sprite without an atlas the first atlas, in GetAtlasList order, whose sprite
        /// list contains its sprite name; sprites that already have an atlas are never changed.
        /// </summary>
        public void AttachAtlas(List<GameObject> obj_list, bool isTargetChildren = true)
         {
            List<UIAtlas> atlasList = GetAtlasList();
            // Returns early when there are neither resident nor scene atlases.
            if (atlasList == null || atlasList.Count <= 0)
            {
                return;
            }

            List<UISprite> uiSpriteAll = new List<UISprite>();
            for (int i = 0; i < obj_list.Count; i++)
            {
                // With isTargetChildren, the sprites under each object are gathered, inactive ones
                // included. Otherwise every UISprite in the scene is gathered once per list entry,
                // and each duplicate either finds its atlas already set or repeats the same
                // search.
                UISprite[] uiSprites = isTargetChildren ? obj_list[i].GetComponentsInChildren<UISprite>(true) : UnityEngine.Object.FindObjectsOfType<UISprite>();
                uiSpriteAll.AddRange(uiSprites);
            }

            for (int indexLoop = 0; indexLoop < uiSpriteAll.Count; indexLoop++)
            {
            	UISprite uiSpriteLoopRef = uiSpriteAll[indexLoop];
            	string nameLoopRef = uiSpriteLoopRef.spriteName;
                // Sprites with an empty name or the name collider are left alone.
                if (uiSpriteLoopRef.atlas != null ||
                    string.IsNullOrEmpty(nameLoopRef) ||
                    nameLoopRef == "collider")
                {
                    continue;
                }

				// 最初に見つかったアトラスを設定する
				bool isAttached = false;
				// Example: if a resident atlas and a scene atlas both hold a sprite named icon,
				// the resident atlas is assigned, because the search stops at the first match.
				foreach (UIAtlas atlas in atlasList)
				{
                    foreach (UISpriteData sprite in atlas.spriteList)
                    {
                    	if (nameLoopRef == sprite.name)
                        {
                            uiSpriteLoopRef.atlas = atlas;
                            isAttached = true;
                            break;
                        }
                    }
                    if (isAttached)
                    {
                        break;
                    }
                }
            }
        }
    }
}
