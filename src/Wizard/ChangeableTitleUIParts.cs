/*
 * Fills the tap-to-start label on a seasonal title overlay with system text when Init is called,
 * and skips it when no label is assigned.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 時期によって変わるタイトルに乗っかるUIのスクリプト
    /// </summary>
    public class ChangeableTitleUIParts : MonoBehaviour
    {
        // 「TAP　TO　START」テキスト
        [SerializeField] private UILabel _labelTapToStart;

        public void Init ()
        {
            SetLabelTapToStart();
        }

        void SetLabelTapToStart()
        {
            // Noneの場合はスルー
            if (_labelTapToStart == null)
            {
                return;
            }
            _labelTapToStart.text = Data.SystemText.Get("System_0048");
        }
    }
}
