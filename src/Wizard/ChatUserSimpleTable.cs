/*
 * Shows chat users as name and emblem plates in a UITable, reusing plate objects between calls,
 * and estimates the table height for a given user count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Toolbox = Cute.Toolbox;

namespace Wizard
{
	/// <summary>
	/// チャットでのユーザーリストTable
	/// </summary>
	public class ChatUserSimpleTable : MonoBehaviour
	{
		[SerializeField]
		private UITable _tableUserTable;

		[SerializeField]
		private UserSimplePlate _userPlateOriginal;

		/// <summary>
		/// A pool of plates whose first element is the inspector's original plate itself; it only
		/// grows.
		/// </summary>
		private List<UserSimplePlate> _listUserPlate;

		#region 表示
		/// <summary>
		/// テーブルを描画
		/// </summary>
		public void ViewTable(IReadOnlyList<ChatUserInfo> chatUserInfoList)
		{
			// The first call seeds the pool with the original plate.
			if(_listUserPlate == null)
			{
				_listUserPlate = new List<UserSimplePlate>(chatUserInfoList.Count);
				_listUserPlate.Add(_userPlateOriginal);
			}

			// Every plate is hidden first, so plates beyond the current user count stay hidden.
			foreach(UserSimplePlate userSimplePlate in _listUserPlate)
			{
				userSimplePlate.gameObject.SetActive(false);
			}

			// The pool grows by cloning the original under the table: with a pool of 1 and 4
			// users, 3 clones are added.
			for (int i = _listUserPlate.Count; i < chatUserInfoList.Count; i++)
			{
				UserSimplePlate userSimplePlate = NGUITools.AddChild(_tableUserTable.gameObject, _userPlateOriginal.gameObject).GetComponent<UserSimplePlate>();
				_listUserPlate.Add(userSimplePlate);
			}

			for (int i = 0; i < chatUserInfoList.Count; ++i)
			{
				UserSimplePlate userSimplePlate = _listUserPlate[i];
				userSimplePlate.gameObject.SetActive(true);

				var chatUserInfo = chatUserInfoList[i];
				userSimplePlate.SetData(chatUserInfo.Name, GetUserEmblemTexture(chatUserInfo.EmblemId), null, DegreeHelper.DegreeType.SMALL);
			}
			_tableUserTable.Reposition();
		}
		#endregion

		#region 高さによる取得
		/// <summary>
		/// 人数から持ってきいるテーブルの高さを取得
		/// </summary>
		/// <param name="userNum">人数</param>
		/// <returns>テーブルの高さ</returns>
		public int GetViewHeight(int userNum)
		{
			int columns = _tableUserTable.columns;
			if(columns == 0)
			{
				//If you get the table's height before the child object is created, which happens when the UI is just opened...
				return 0;
			}

			// Rows are rounded up: 10 users in 4 columns give 2 rows plus 1, so 3.
			int rows = userNum / columns;
			if ((userNum % columns) != 0)
			{
				rows += 1;
			}

			// Each row counts the plate height plus the vertical padding twice.
			return (_userPlateOriginal.Height + (int)_tableUserTable.padding.y * 2) * rows;
		}
		#endregion

		private Texture GetUserEmblemTexture(long emblemId)
		{
			// The emblem is looked up by its id as text, using the small emblem path type.
			string filePath = Toolbox.ResourcesManager.GetAssetTypePath(emblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S, true);
			return Toolbox.ResourcesManager.LoadObject<Texture>(filePath);
		}

	}
}
