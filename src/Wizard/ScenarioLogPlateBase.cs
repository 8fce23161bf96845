using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオログのプレート
    /// </summary>
    public class ScenarioLogPlateBase : MonoBehaviour
    {
        /// <summary> 境界線 </summary>
        [SerializeField] GameObject _line;


        /// <summary>
        /// Every plate shows its line by default. Only the last one in the log hides it through
        /// HideLine.
        /// </summary>
        public void Awake()
        {
            _line.SetActive(true);
        }


        /// <summary>
        /// 境界線を隠す
        /// </summary>
        public void HideLine()
        {
            _line.SetActive(false);
        }
    }
}
