/*
 * Loads the deck list for a story, choosing the endpoint from the story's API type. Parse records
 * maintenance card ids and builds the deck group list for all formats. It then drops sub-class
 * decks and MyRotation decks before exposing the list.
 */
using LitJson;
using System;

namespace Wizard
{
	public class StoryDeckListTask : BaseTask
	{
		public class DeckInfoTaskParam : BaseParam
		{
			public int story_id;

			public DeckInfoTaskParam(int storyId)
			{
				story_id = storyId;
			}
		}

		public DeckGroupListData DeckGroupListData
		{
			get;
			private set;
		}

		public StoryDeckListTask(Story.SelectedStoryInfo storyInfo, int storyId)
		{
			type = GetApiType(storyInfo.StoryApiType);
			Params = new DeckInfoTaskParam(storyId);
		}

		/// <summary>
		/// Only main, limited and event stories have an endpoint; any other value throws, and since
		/// the constructor calls this, the task cannot be built for it.
		/// </summary>
		private static ApiType.Type GetApiType(Story.StoryApiType storyType)
		{
			switch (storyType)
			{
			case Story.StoryApiType.MainStory:
				return ApiType.Type.MainStoryGetDeckList;
			case Story.StoryApiType.LimitedStory:
				return ApiType.Type.LimitedStoryGetDeckList;
			case Story.StoryApiType.EventStory:
				return ApiType.Type.EventStoryGetDeckList;
			default:
				throw new NotImplementedException();
			}
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
			DeckGroupListData = new DeckGroupListData(ResponseData["data"], Format.All);
			DeckGroupListData.RemoveUseSubClassDeckList();
			DeckGroupListData.RemoveFormat(Format.MyRotation);
			return result;
		}
	}
}
