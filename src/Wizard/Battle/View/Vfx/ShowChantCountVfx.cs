/*
 * Shows or updates the chant count label on a field card, creating the icon from a prefab the
 * first time. Nothing is registered when the view is not a field view or the card is not in play.
 * The derived change variant adds a chant effect on top of the same label update.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{

    public class ShowChantCountVfx : VfxWithLoadingSequential
    {
        private static readonly string ICON_PREFAB_PATH = "UI/Battle/ChantCountLabel";

        public ShowChantCountVfx(BattleCardBase card, int count, IBattleResourceMgr resourceMgr)
        {
            // Negative counts are clamped, so for example -2 displays "0".
            if (count < 0) count = 0;

            var fieldView = card.BattleCardView as FieldBattleCardView;
            if (fieldView == null || !card.IsInplay)
            {
                return;
            }

            // This branch is chosen at construction; the play-time lambda checks again, because an
            // icon may exist by the time it runs.
            if (fieldView.ChantCountIcon == null)
            {
                ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create();

                parallelVfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetPrefabMgr().Load(ShowChantCountVfx.ICON_PREFAB_PATH);
                }));

                parallelVfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    if (fieldView.ChantCountIcon == null)
                    {
                        var cardTemplate = card.BattleCardView.GameObject.GetComponent<CardTemplate>();
                        if (cardTemplate != null)
                        {
                            var newIcon = NGUITools.AddChild(fieldView.ChantCountIcon, GameMgr.GetIns().GetPrefabMgr().Get(ICON_PREFAB_PATH));
                            newIcon.SetActive(true);
                            // The new icon is moved under the card's wrap template at a fixed
                            // local offset, scale and rotation, so it follows the card face.
                            newIcon.transform.parent = cardTemplate.CardWrapObjTemp.transform;
                            newIcon.transform.localPosition = new Vector3(21.5f, -20.0f, -0.1f);
                            newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                            newIcon.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                            // The number is written to the UILabel on the icon's first child; the
                            // update paths use the same child.
                            newIcon.transform.GetChild(0).GetComponent<UILabel>().text = "" + count;
                            // Stores the icon on the view, so later calls take the branch that
                            // only updates it.
                            fieldView.ChantCountIcon = newIcon;
                        }
                    }
                    else
                    {
                        var newIcon = fieldView.ChantCountIcon;
                        newIcon.transform.GetChild(0).GetComponent<UILabel>().text = "" + count;
                        newIcon.SetActive(true);
                    }
                }));
                RegisterToMainVfx(parallelVfxPlayer);
            }
            else
            {
                RegisterToMainVfx(InstantVfx.Create(() =>
                {
                    var existIcon = fieldView.ChantCountIcon;
                    existIcon.transform.GetChild(0).GetComponent<UILabel>().text = "" + count;
                    existIcon.SetActive(true);
                }));
            }
        }
    }



    /// <summary>
    /// 変更エフェクト
    /// </summary>
    public class ChangeChantCountVfx : ShowChantCountVfx
    {

        public ChangeChantCountVfx(BattleCardBase card, int count, IBattleResourceMgr resourceMgr) : base(card, count, resourceMgr)
        {
            // Registered after the base constructor, so the chant effect is added beside the label
            // update the base already set up.
            this.RegisterVfxWithLoading(new LoadAndPlayEffectVfx("stt_act_chant_1", "se_stt_act_chant_1", card.BattleCardView.Transform, 0f));
        }
    }
}
