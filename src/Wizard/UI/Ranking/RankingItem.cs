/*
 * Holds serialized references to one ranking row's widgets: the you-mark, background, emblem,
 * country, rank icon, degree, order, name and win count. It has no logic of its own.
 */
using static Wizard.Data;
using UnityEngine;

namespace Wizard.UI.Ranking
{
    public class RankingItem : MonoBehaviour
    {
        [SerializeField] public UILabel _youMarkLabel;

        [SerializeField] public UISprite _sprite_base;
        [SerializeField] public UITexture _tex_emblem;
        [SerializeField] public UITexture _tex_country;
        [SerializeField] public UITexture _tex_rankIcon;
        [SerializeField] public UITexture _tex_degree;
        [SerializeField] public UILabel _label_order;
        [SerializeField] public UILabel _label_playerName;
        [SerializeField] public UILabel _label_winNum;
        [SerializeField] public UILabel _label_winNumUnit;
    }
}
