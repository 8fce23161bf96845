/*
 * Defines the forecast icons for damage, death, banish and random-effect previews. Each class only
 * names its prefab path and icon key, and ForecastIconVfxBase loads, attaches and places the icon.
 * The damage icon also writes its amount into a child label. The random icon sits higher on cards
 * that are not class cards.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// フォーキャストのアイコンを表示する
    /// </summary>
    public class ForecastDamageIconAttachVfx : ForecastIconVfxBase
    {
        /// <summary>
        /// Key under which the icon is attached to the card view. The base class destroys any
        /// earlier child with the same key before it reserves and attaches a new one.
        /// </summary>
        public const string ICON = "forecast_damage";

        private readonly int _damage;

        protected override string ResourcePath => "UI/Battle/ForecastDamage";
        protected override string FORECAST_ICON_NAME => ICON;

        public ForecastDamageIconAttachVfx(int damage, IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view,
            resourceMgr)
        {
            _damage = damage;
        }

        protected override void Setup(GameObject iconObject)
        {
            base.Setup(iconObject);
            // The prefab needs a child named DamageLabel that carries a UILabel. For a damage of
            // 3, the label reads "-3".
            iconObject.transform.Find("DamageLabel").GetComponent<UILabel>().text = $"-{_damage}";
        }
    }
    /// <summary>
    /// フォーキャストのアイコンを表示する
    /// </summary>
    public class ForecastDeathIconAttachVfx : ForecastIconVfxBase
    {
        public const string ICON = "forecast_death";

        /// <summary>
        /// 戦場画像の場合の、追加オフセット
        /// </summary>
        private const float FIELD_OFFSET = 5f;

        protected override string ResourcePath => "UI/Battle/ForecastDeath";
        protected override string FORECAST_ICON_NAME => ICON;

        public ForecastDeathIconAttachVfx(IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view,
            resourceMgr)
        {
        }
    }

    /// <summary>
    /// フォーキャストのアイコンを表示する
    /// </summary>
    public class ForecastBanishIconAttachVfx : ForecastIconVfxBase
    {
        public const string ICON = "forecast_banish";

        protected override string ResourcePath => "UI/Battle/ForecastBanish";
        protected override string FORECAST_ICON_NAME => ICON;

        public ForecastBanishIconAttachVfx(IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view,
            resourceMgr)
        {
        }
    }

    /// <summary>
    /// フォーキャストのアイコンを表示する｜ランダム効果
    /// </summary>
    public class ForecastRandomSkillUseCardVfx : ForecastIconVfxBase
    {
        public const string ICON = "forecast_random";

        /// <summary>
        /// 戦場画像の場合の、追加オフセット
        /// </summary>
        private const float FIELD_OFFSET = 35f;

        protected override string ResourcePath => "UI/Battle/ForecastRandom";
        protected override string FORECAST_ICON_NAME => ICON;

        public ForecastRandomSkillUseCardVfx(IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view,
            resourceMgr)
        {
        }

        public static ForecastRandomSkillUseCardVfx Create(IBattleCardView view, IBattleResourceMgr resourceMgr) =>
            new ForecastRandomSkillUseCardVfx(view, resourceMgr);

        protected override void Setup(GameObject iconObject)
        {
            base.Setup(iconObject);
            // Class cards keep the base placement. Any other card gets the base icon position plus
            // (0, 35, -0.1), which raises it by FIELD_OFFSET and keeps the same Z offset the base
            // applies.
            if (!_view.CardInfo.IsClass)
            {
                iconObject.transform.localPosition =
                    _view.ForecastIconPosition + new Vector3(0, FIELD_OFFSET, OFFSET_Z);
            }
        }
    }
}
