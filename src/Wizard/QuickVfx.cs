// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class QuickVfx : SequentialVfxPlayer
				{
					private readonly IBattleCardView m_cardView;

					/// <summary>
					/// When isAttackable is false nothing is registered, and the sequence is empty.
					/// </summary>
					public QuickVfx(IBattleCardView cardView, bool isAttackable, bool isCardUnableToAttackClass)
					{
						m_cardView = cardView;
						//攻撃可能の演出
						if (isAttackable)
						{
							this.Register(InstantVfx.Create(() =>
							{
								// The flag is wrapped in a lambda that returns the constructor's
								// value, unchanged at play time.
								m_cardView._inPlayFrameEffect.UpdateCanAttackEffect(() => isCardUnableToAttackClass, true);
							}));
						}
					}
				}
			}
		}
	}
}
