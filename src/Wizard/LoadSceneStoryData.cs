using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ロードシーンの物語のデータ。
	/// </summary>
	public class LoadSceneStoryData
	{
		/// <summary>
		/// 物語のタイトル名フォーマット。
		/// </summary>
		private const string FORMAT_STORY_TITLE_NAME = "StoryTitle_{0:0000}_1";
		/// <summary>
		/// 物語の本文フォーマット。
		/// </summary>
		private const string FORMAT_STORY_VALUE_NAME = "StoryText_{0:0000}_1";
		/// <summary>
		/// 背景テクスチャ名。
		/// </summary>
		private const string STILL_TEXTURE_NAME = "bg_story_section_{0}";

		/// <summary>
		/// 物語ＩＤ。
		/// </summary>
		public int StoryId{get; private set;}
		/// <summary>
		/// タイトルラベル。
		/// </summary>
		public string StoryTitle{get; private set;}
		/// <summary>
		/// 本文ラベル。
		/// </summary>
		public string StoryValue{get; private set;}
		/// <summary>
		/// 背景テクスチャ名。
		/// </summary>
		public string StillImageName{get; private set;}
		
		#region Method
		
		//-------------------------------------------------------
		/// <summary>
		/// インスタンスを生成。
		/// </summary>
		//-------------------------------------------------------
		public LoadSceneStoryData(int _storyId)
		{
			StoryId = _storyId;

			var systemText = Wizard.Data.SystemText;
			// The id is zero-padded to four digits, so id 3 gives "StoryTitle_0003_1".
			StoryTitle = systemText.Get(string.Format(FORMAT_STORY_TITLE_NAME, StoryId));
			StoryValue = systemText.Get(string.Format(FORMAT_STORY_VALUE_NAME, StoryId));
			// The texture name uses the id unpadded, e.g. "Images/Loading/bg_story_section_3", a
			// path under Resources.
			StillImageName = "Images/Loading/" + string.Format(STILL_TEXTURE_NAME, StoryId);
		}
		
		#endregion
	}
}
