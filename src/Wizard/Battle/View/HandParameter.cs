/*
 * Places the attack and life icons shown over a hand card. InitIconPos starts from their Simple
 * positions and moves both by one shared offset when the FixedUse layout is chosen. The cost,
 * attack and life objects are public serialized fields of the component.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 手札のカードの上に出すコスト・攻撃力・体力のアイコンとラベル
    /// </summary>
    public class HandParameter : MonoBehaviour
    {
        /// <summary>アイコンの並べ方 (コストだけか、固定使用のコストも出すか)</summary>
        public enum IconLayout
        {
            Simple,
            FixedUse,
        }

        public GameObject _costIcon;
        public UISprite _costSprite;
        public UILabel _costLabel;

        public GameObject _attackIcon;
        public UILabel _attackLabel;

        public GameObject _lifeIcon;
        public UILabel _lifeLabel;

        /// <summary>Simple のときの攻撃力・体力アイコンの位置</summary>
        public Vector3 _attackIconPosSimple = new Vector3(-60f, -90f, 0f);
        public Vector3 _lifeIconPosSimple = new Vector3(60f, -90f, 0f);

        /// <summary>FixedUse のときは固定使用のコストの分だけ下にずらす</summary>
        public Vector3 _fixedUseOffset = new Vector3(0f, -30f, 0f);

        public void InitIconPos(IconLayout layout)
        {
            // Example: FixedUse with the defaults puts the attack icon at (-60, -120, 0) and the
            // life icon at (60, -120, 0), while Simple leaves both at y -90.
            Vector3 offset = layout == IconLayout.FixedUse ? _fixedUseOffset : Vector3.zero;
            if (_attackIcon != null)
            {
                _attackIcon.transform.localPosition = _attackIconPosSimple + offset;
            }
            if (_lifeIcon != null)
            {
                _lifeIcon.transform.localPosition = _lifeIconPosSimple + offset;
            }
        }
    }
}
