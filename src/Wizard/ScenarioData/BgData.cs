/*
 * Immutable holder for a background's three sprite layers: back, front and filter.
 */
using UnityEngine;

namespace Wizard.ScenarioData
{
    public class BgData
    {
        public Sprite BackSprite { get; private set; }
        public Sprite FrontSprite { get; private set; }
        public Sprite FilterSprite { get; private set; }

        public BgData(
            Sprite backSprite,
            Sprite frontSprite,
            Sprite filterSprite)
        {
            BackSprite = backSprite;
            FrontSprite = frontSprite;
            FilterSprite = filterSprite;
        }
    }
}
