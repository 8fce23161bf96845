using UnityEngine;

namespace Wizard.Story.ChapterSelection
{
    public static partial class StoryChapterSelectionUtility
    {
        /// <summary>
        /// The story header bar at the sorting order the top bar is made with (the area select
        /// screen draws it in its own panel order).
        /// </summary>
        public static TopBar CreateTopBar(GameObject parent, SelectedStoryInfo storyInfo, UIManager.ChangeViewSceneParam changeViewSceneParam)
        {
            return UIManager.GetInstance().CreateTopBar(parent, Data.SystemText.Get("Story_0002"), GetBackScene(storyInfo), false, changeViewSceneParam, false);
        }
    }
}
