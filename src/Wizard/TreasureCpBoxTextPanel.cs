/*
 * Holds a serialized reference to the campaign box panel's text sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
    public class TreasureCpBoxTextPanel : MonoBehaviour
    {
        [SerializeField]
        public UISprite _treasureCpBoxText;
    }
}
