/*
 * Lays out the vote results on their own camera for the tweet image. Init loads the base image and
 * spawns one ranked item per card in list order. It then moves the whole hierarchy onto the
 * Default layer, and the Camera property exposes the camera to capture with.
 */
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// ツイート用の画像を取るための専用Scene
    /// </summary>
    public class TweetImageScene : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private UITexture _baseTexture;
        [SerializeField] private UIGrid _resultItemGrid;
        [SerializeField] private VoteResultItem _resultItemPrefab;
        
        public Camera Camera => _camera;
        
        public void Init(IReadOnlyList<CardInfo> resultCardInfos)
        {
            _baseTexture.mainTexture = ResourcesManager.LoadObject<Texture>(NeutralVoteUtility.TweetBaseImageFetchPath);
            // The list index is the rank index, so the first card gets the icon for rank 1.
            CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, resultCardInfos);
            _resultItemGrid.Reposition();
            // The atlas is attached after the items exist so that they are included.
            UIManager.GetInstance().AttachAtlas(gameObject, true);
            UIManager.GetInstance().SetLayerRecursive(transform, LayerMask.NameToLayer("Default"));
        }

        private static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab, IReadOnlyList<CardInfo> cardInfos)
        {
            int cardCount = cardInfos.Count;
            var resultItems = new VoteResultItem[cardCount];
            for (var i = 0; i < cardCount; i++)
            {
                var child = NGUITools.AddChild(parent, prefab.gameObject);
                var item = child.GetComponent<VoteResultItem>();
                item.Init(i, cardInfos[i]);
                resultItems[i] = item;
            }
            return resultItems;
        }
    }
}
