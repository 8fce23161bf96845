/*
 * One entry of the ranking menu. Init stores its parameters, takes the title from system text by
 * TextId, and picks the icon sprite from the format. Menu later reads RankingType to turn a
 * selection back into a ranking type.
 */
using UnityEngine;

namespace Wizard.UI.Ranking
{
    public class MenuItem : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelFormatTitle;
        [SerializeField]
        private UISprite _spriteFormatIcon;

        private RankingMenuItemInitParam _initParam = null;

        /// <summary>
        /// Read this only after Init, because it goes through the stored parameter, which is null
        /// until then.
        /// </summary>
        public RankingUI.RANKING_TYPE RankingType
        {
            get
            {
                return _initParam.RankingType;
            }
        }

        public void Init (RankingMenuItemInitParam initParam)
        { 
            _initParam = initParam;

            Format format = initParam.Format;
            string title = Data.SystemText.Get(initParam.TextId);

            // The four listed formats use the small icon of their format's default behaviour. Any
            // other format gets the fixed sprite. The title is set the same way in both branches.
            switch(format)
            {
                case Format.Standard:
                case Format.Rotate:
                case Format.Sealed: 
                case Format.Crossover:
                    _labelFormatTitle.text = title;
                    _spriteFormatIcon.spriteName = FormatBehaviorManager.GetDefaultBehaviour(format).SmallIconSpriteName;
                    break;
                default:
                    // 残りのランキングは特別
                    _labelFormatTitle.text = title;
                    _spriteFormatIcon.spriteName = "icon_2pick";
                    break;
            }
        }
    }
}
