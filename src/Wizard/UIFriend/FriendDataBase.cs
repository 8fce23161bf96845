/*
 * Shared base for friend rows and dialogs. SetPlayerData stores the player and a list of loaded
 * file names, sets the name, and starts a coroutine that polls that list every frame. The
 * coroutine waits until the emblem, rank, all degree files and any country file appear, and only
 * then assigns the textures. Loaders must therefore add names to the same List instance. The
 * coroutine quits once PlayerData points to a different viewer, so rebinding to another player
 * drops the older wait.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
// using DB; (no such namespace; nothing here used it)
using UnityEngine;

namespace Wizard.UIFriend
{
	using static Cute.Toolbox;
	public class FriendDataBase : UIBase
	{
		[SerializeField]
		protected Friend.LabelInfo[] StaticTextLabel;

		[SerializeField]
		protected UITexture EmblemTex;

		[SerializeField]
		protected UITexture DegreeTex;

		[SerializeField]
		protected UITexture RankTex;

		[SerializeField]
		protected UITexture CountryTex;

		[SerializeField]
		protected UILabel FriendName;

		/// <summary>
		/// Set by SetPlayerData. The image coroutine compares its ViewerId with the player the
		/// coroutine started for.
		/// </summary>
		protected Friend.PlayerData PlayerData;

		protected List<string> LoadFileList;

		public virtual void SetPlayerData(Friend.PlayerData in_PlayerData, List<string> in_LoadList)
		{
			PlayerData = in_PlayerData;
			LoadFileList = in_LoadList;
			StartCoroutine(SetPlayerImage(in_PlayerData));
			FriendName.text = PlayerData.Name;
		}

		protected IEnumerator SetPlayerImage(Friend.PlayerData in_PlayerData)
		{
			// Textures are cleared first so that nothing from an earlier bind shows while waiting.
			EmblemTex.mainTexture = null;
			DegreeTex.mainTexture = null;
			RankTex.mainTexture = null;
			CountryTex.mainTexture = null;
			string country_file_name = null;
			// Paths built with the trailing false are the names matched against LoadFileList.
			// After the wait they are rebuilt with the default argument for LoadObject.
			string emblem_file_name = ResourcesManager.GetAssetTypePath(in_PlayerData.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false);
			string rank_file_name = ResourcesManager.GetAssetTypePath(in_PlayerData.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, false);
			List<string> degreeList = DegreeHelper.GetDegreeResourceList(in_PlayerData.DegreeId, DegreeHelper.DegreeType.SMALL, false);
			if (!string.IsNullOrEmpty(in_PlayerData.Country))
			{
				country_file_name = ResourcesManager.GetAssetTypePath(in_PlayerData.Country, ResourcesManager.AssetLoadPathType.Country_S, false);
			}
			while (true)
			{
				if (PlayerData.ViewerId != in_PlayerData.ViewerId)
				{
					yield break;
				}
				bool isDegreeLoaded = true;
				foreach (string degreeFileName in degreeList)
				{
					if (!LoadFileList.Contains(degreeFileName))
					{
						isDegreeLoaded = false;
						break;
					}
				}
				// An empty country counts as loaded. A single missing degree file keeps the loop
				// waiting another frame.
				if (LoadFileList.Contains(emblem_file_name) && isDegreeLoaded && LoadFileList.Contains(rank_file_name) && (string.IsNullOrEmpty(in_PlayerData.Country) || LoadFileList.Contains(country_file_name)))
				{
					break;
				}
				yield return null;
			}
			emblem_file_name = ResourcesManager.GetAssetTypePath(in_PlayerData.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S);
			rank_file_name = ResourcesManager.GetAssetTypePath(in_PlayerData.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S);
			if (!string.IsNullOrEmpty(in_PlayerData.Country))
			{
				country_file_name = ResourcesManager.GetAssetTypePath(in_PlayerData.Country, ResourcesManager.AssetLoadPathType.Country_S);
			}
			EmblemTex.mainTexture = ResourcesManager.LoadObject<Texture>(emblem_file_name);
			DegreeHelper.InitializeDegree(DegreeTex, in_PlayerData.DegreeId, DegreeHelper.DegreeType.SMALL);
			RankTex.mainTexture = ResourcesManager.LoadObject<Texture>(rank_file_name);
			// The country texture stays null when the player has no country.
			if (!string.IsNullOrEmpty(country_file_name))
			{
				CountryTex.mainTexture = ResourcesManager.LoadObject<Texture>(country_file_name);
			}
		}
	}
}
