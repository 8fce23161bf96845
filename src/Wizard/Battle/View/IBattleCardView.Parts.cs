/*
 * Declares the pieces a card view exposes: template, collider, icon animations, background, hand
 * parameter and frame effect control. Only the frame effect control is settable, so an
 * implementation's control can be swapped.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// カードの見た目の部品: テンプレート、当たり判定、アイコン、背景、手札のパラメータ、枠のエフェクト
    /// </summary>
    public partial interface IBattleCardView
    {
        CardTemplate CardTemplate { get; }
        BoxCollider Collider { get; }
        BattleCardIconAnimations BattleCardIconAnimations { get; }
        BackGroundBase m_BackGround { get; }
        HandParameter HandParam { get; }
        InPlayCardFrameEffectControl _inPlayFrameEffect { get; set; }
        VfxBase ResetCardView(CardParameter baseParameter);
    }
}
