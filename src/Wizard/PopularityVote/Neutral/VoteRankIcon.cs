/*
 * Picks the rank sprite from a zero-based index: index 0 gives "icon_rank_1".
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class VoteRankIcon : MonoBehaviour
    {
        [SerializeField]
        private UISprite _iconSprite;

        public void Init(int rankIndex)
        {
            _iconSprite.spriteName = $"icon_rank_{rankIndex + 1}";
        }
    }
}
