/*
 * Plays the skill-flag effect at a card's skill icon. It registers nothing during recovery or when
 * the card's template or skill icon is missing at construction.
 */
using System.Xml.Serialization;
using UnityEngine;
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
    namespace Battle
    {
        namespace View
        {
            namespace Vfx
            {
                public class ReactiveSkillActivationVfx : SequentialVfxPlayer
                {
                    public ReactiveSkillActivationVfx(BattleCardBase ownerCard)
                    {
                        //コマンドからの再生なら、本来の処理が起動しないように。
                        if (BattleManagerBase.GetIns().IsRecovery)
                        {
                            return;
                        }

                        // カードテンプレートが無い場合は、演出を登録しない。
						if ((null == ownerCard.BattleCardView.CardTemplate)
							|| (null == ownerCard.BattleCardView.CardTemplate.SkillIconTemp))
						{
							// The check is made at construction; the icon itself is looked up
							// again when the step plays.
							return;
						}
						this.Register(InstantVfx.Create(() =>
						{
							// スキルアイコンを演出再生時に変更する可能性があるので、
							// Registerで早取りせずに、Play時点の現在のスキルアイコンから取得するように。
							var pos = ownerCard.BattleCardView.CardTemplate.SkillIconTemp.transform.position;
							// Starts STT_ACT_FLAG_1 at the icon's world position, also passing the
							// icon's GameObject.
							GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.STT_ACT_FLAG_1, pos, ownerCard.BattleCardView.CardTemplate.SkillIconTemp.gameObject);
						}));
                    }
                }
            }
        }
    }
}
