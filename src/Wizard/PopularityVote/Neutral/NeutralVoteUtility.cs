/*
 * Holds shared helpers for the neutral vote screens. These are the capture settings for the share
 * image, the load and fetch paths of the tweet base image and the small empty thumbnail, and a
 * reparenting helper used to move overlays between items.
 */
using System.IO;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public static class NeutralVoteUtility
    {
        private static string TweetBaseImageId = "tweet_base";

        /// <summary>
        /// Each access builds a new parameter object: a 960×540 RGB24 capture written as PNG to
        /// tweet_image.png under the temporary cache folder.
        /// </summary>
        public static CameraCapture.CaptureImageParameter TweetImageParameter =>
            new CameraCapture.CaptureImageParameter(
                Path.Combine(Application.temporaryCachePath, "tweet_image.png"),
                960, 540,
                TextureFormat.RGB24,
                texture => texture.EncodeToPNG());

        public static string TweetBaseImageLoadPath =>
            ResourcesManager.GetAssetTypePath(TweetBaseImageId, Cute.ResourcesManager.AssetLoadPathType.NeutralVote);

        /// <summary>
        /// Uses the same asset id and path type as the load path; only the extra true argument
        /// differs.
        /// </summary>
        public static string TweetBaseImageFetchPath =>
            ResourcesManager.GetAssetTypePath(TweetBaseImageId, Cute.ResourcesManager.AssetLoadPathType.NeutralVote, true);

        private static string EmptyThumbnailId = "empty";

        public static string SmallEmptyThumbnailLoadPath =>
            ResourcesManager.GetAssetTypePath(EmptyThumbnailId,
                Cute.ResourcesManager.AssetLoadPathType.NeutralVoteThumbnail_S);

        public static string SmallEmptyThumbnailFetchPath =>
            ResourcesManager.GetAssetTypePath(EmptyThumbnailId,
                Cute.ResourcesManager.AssetLoadPathType.NeutralVoteThumbnail_S, true);

        public static void SetParent(Transform target, Transform parent)
        {
            target.parent = parent;

            // 状態を戻す
            target.localPosition = Vector3.zero;
            target.localRotation = Quaternion.identity;
            target.localScale = Vector3.one;

            var go = target.gameObject;
            // Turning an active object off and on makes Unity call its OnDisable and OnEnable
            // again under the new parent. Objects that were inactive stay inactive.
            if (go.activeSelf)
            {
                go.SetActive(false);
                go.SetActive(true);
            }
        }
    }
}
