/*
 * Maps a subtitle id to the bundle "storylang_movie_subtitles_<id>.unity3d" and a matching text
 * asset path. GetText loads that TextAsset and returns its whole contents as one string.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class MovieSubtitleHandle : ResourceHandleBase
    {
        private readonly string _assetBundleObjectPath;

        public MovieSubtitleHandle(string resourceId)
            : base(resourceId, $"storylang_movie_subtitles_{resourceId}.unity3d")
        {
            _assetBundleObjectPath = $"Storylang/MovieSubtitles/movie_subtitles_{resourceId}";
        }

        public string GetText()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<TextAsset>(_assetBundleObjectPath).text;
        }
    }
}
