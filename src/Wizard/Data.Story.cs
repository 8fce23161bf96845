using System.Collections.Generic;
using Wizard.Story;

namespace Wizard
{
	/// <summary>
	/// The holders of Data whose types the story screens define; each is replaced or refilled by the
	/// task that reads its answer.
	/// </summary>
	public partial class Data
	{
		public static StoryFinish StoryFinish = new StoryFinish();
		public static StoryInfo StoryInfo = new StoryInfo();
		public static StoryWorldDataManager StoryWorldDataManager = new StoryWorldDataManager();

		/// <summary>
		/// The story the player chose (entrance, chapter, section character); set by the screen
		/// that opens the story and read until the story ends. Null until one is chosen.
		/// </summary>
		public static SelectedStoryInfo SelectedStoryInfo;
	}
}
