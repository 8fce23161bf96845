/*
 * Lifts target cards into a centred grid for a skill's selection. The constructor computes one
 * slot per card, then queues two parallel groups in order. First, each card is reparented under
 * the cut-in container and set to layer 31. Then each card moves, turns and scales to its slot,
 * waits 0.3 s and starts a looping float. Choice kinds use a tilted, enlarged layout and a
 * coloured frame effect per card instead of a random sway.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class SkillSelectHandCardsVfx : SequentialVfxPlayer
	{
		public enum Kind
		{
			Default,
			Choice,
			ChoiceEvolution,
			/// <summary>
			/// These aliases share the values of Default and Choice, so either spelling compares
			/// equal.
			/// </summary>
			DEFAULT = Default,
			CHOICE = Choice
		}

		private BattleManagerBase m_BattleMgrBase;

		private IList<BattleCardBase> m_TargetCards;

		private const float UPPER_CORDINATE_Y = 150f;

		private const float CENTER_CORDINATE_Y = 0f;

		private const float BOTTOM_CORDINATE_Y = -150f;

		private const float FOUR_CARDS_HORIZONTAL_BORDER = 350f;

		private const float CORDINATE_Z = -20f;

		private const float CHOICE_CARD_RATE = 1.7f;

		private const float CHOICE_ROTATION = -11.5f;

		private const float SELECTION_MOVE_Z = -1.5625f / 40f;

		private const float ROTATE_TIME = 2f / 5f;

		private const float WAIT_TIME = 0.3f;

		private const float ROTATION_RANDOM_RANGE = 10f;

		private const float LOOP_TIME_MIN = 1f;

		private const float LOOP_TIME_MAX = 1.5f;

		private const float MOVE_AND_ROTATE_TIME = 0.3f;

		private const float SCALE_TIME = 0.2f;

		private const int CHOICE_OFFSET_Y = -35;

		private static Vector3 CHOICE_CARD_POSITION_OFFSET = new Vector3(0f, 50f, 0f);

		private Kind _kind;

		/// <summary>
		/// ChoiceEvolution lays out and styles cards as Choice does; the only difference is that
		/// cards are placed instantly instead of tweened.
		/// </summary>
		private bool IsChoice => _kind == Kind.Choice || _kind == Kind.ChoiceEvolution;

		private Vector3 EFFECT_SCALE = new Vector3(1.3f, 1.3f, 1.3f);

		private Color EFFECT_COLOR_0 = new Color(20f / 255f, 118f / 255f, 1f);

		private Color EFFECT_COLOR_1 = new Color(241f / 255f, 88f / 255f, 58f / 255f);

		private Color EFFECT_COLOR_2 = new Color(0.105882354f, 0.47843137f, 0.43137255f);

		private Color EFFECT_COLOR_3 = new Color(1f, 0.7607843f, 0.050980393f);

		public SkillSelectHandCardsVfx(IList<BattleCardBase> targets, Kind kind = Kind.Default)
		{
			_kind = kind;
			m_TargetCards = targets;
			m_BattleMgrBase = BattleManagerBase.GetIns();
			// Expects at most nine targets; CalculatePositions returns null above nine.
			IList<Vector3> targetPosList = CalculatePositions(m_TargetCards.Count, IsChoice);
			// ShiftLayer is registered first, so cards sit under CutInContainer before the
			// local-position moves begin.
			Register(ShiftLayer());
			Register(MoveHandCardsToCenter(targetPosList));
		}

		private VfxBase MoveHandCardsToCenter(IList<Vector3> PosList)
		{
			ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create();
			NetworkWatchBattleMgr networkWatchBattleMgr = null;
			if (GameMgr.GetIns().IsWatchBattle)
			{
				networkWatchBattleMgr = BattleManagerBase.GetIns() as NetworkWatchBattleMgr;
			}
			for (int i = 0; i < m_TargetCards.Count; i++)
			{
				IBattleCardView cardView = m_TargetCards.ElementAt(i).BattleCardView;
				Vector3 pos = PosList.ElementAt(i);
				if (networkWatchBattleMgr != null)
				{
					// In a watched battle, each card's position reset runs alongside its move.
					parallelVfxPlayer.Register(networkWatchBattleMgr.CreateVfxResetPositionByCardBase(m_TargetCards.ElementAt(i)));
				}
				parallelVfxPlayer.Register(MoveHandCard(cardView, pos, i));
			}
			return parallelVfxPlayer;
		}

		private VfxBase ShiftLayer()
		{
			ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create();
			foreach (BattleCardBase item in m_TargetCards)
			{
				BattleCardBase targetCard = item;
				GameObject CardObject = item.BattleCardView.GameObject;
				parallelVfxPlayer.Register(InstantVfx.Create(delegate
				{
					targetCard.BattleCardView.InitCostViewAnim();
					targetCard.BattleCardView.Transform.parent = m_BattleMgrBase.CutInContainer.transform;
					CardObject.SetActive(value: false);
					MotionUtils.SetLayerAll(CardObject, 31);
					CardObject.SetActive(value: true);
				}));
			}
			return parallelVfxPlayer;
		}

		private VfxBase MoveHandCard(IBattleCardView cardView, Vector3 pos, int index)
		{
			HandViewBase playerHandView;
			// Admin watch hides the card from its own side's hand; otherwise the player's hand
			// view is used for every card.
			if (GameMgr.GetIns().IsAdminWatch)
			{
				playerHandView = m_BattleMgrBase.GetBattlePlayer(cardView.CardInfo.IsPlayer).BattleView.HandView;
			}
			else
			{
				playerHandView = m_BattleMgrBase.GetBattlePlayer(isPlayer: true).BattleView.HandView;
			}
			GameObject cardObject = cardView.GameObject;
			// One random period per card is shared by its float and sway, so the cards bob out of
			// step with each other.
			float floatLoopTime = UnityEngine.Random.Range(1f, 1.5f);
			InstantVfx moveVfx = InstantVfx.Create(delegate
			{
				iTween.Stop(cardObject);
				playerHandView.HideCardFromView(cardView);
				if (_kind == Kind.ChoiceEvolution)
				{
					cardObject.transform.localPosition = pos;
				}
				else
				{
					iTween.MoveTo(cardObject, iTween.Hash("position", pos, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
				}
				Vector3 rotation = (IsChoice ? new Vector3(-11.5f, 0f, 0f) : Vector3.zero);
				OpenCardVfx.RotateToAndShowCardName(cardView, iTween.Hash("rotation", rotation, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
				iTween.ScaleTo(cardObject, iTween.Hash("scale", Global.CARD_BATTLE_SCALE, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
			});
			InstantVfx hideInfoVfx = InstantVfx.Create(delegate
			{
				cardView.HideHandCardInfo();
			});
			WaitVfx waitVfx = WaitVfx.Create(0.3f);
			InstantVfx floatVfx = InstantVfx.Create(delegate
			{
				// -1.5625/40 is about -0.039 units, halved to about -0.0195 for choice cards;
				// pingPong moves the card there and back repeatedly.
				float moveZ = -1.5625f / 40f;
				if (IsChoice)
				{
					moveZ /= 2f;
				}
				iTween.MoveAdd(cardObject, iTween.Hash("z", moveZ, "time", floatLoopTime, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad));
				if (!IsChoice)
				{
					// Random tilt about X between -5 and 5 degrees.
					Vector3 rotationRandom = new Vector3((UnityEngine.Random.value - 0.5f) * 10f, 0f, 0f);
					iTween.RotateTo(cardView.CardTemplate.CardWrapObjTemp, iTween.Hash("rotation", rotationRandom, "time", floatLoopTime, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad));
				}
				else
				{
					AddChoiceEffect(index, cardView);
				}
			});
			return SequentialVfxPlayer.Create(moveVfx, hideInfoVfx, waitVfx, floatVfx);
		}

		private void AddChoiceEffect(int index, IBattleCardView cardView)
		{
			// Indices 0 to 3 each get their own colour; any later index reuses colour 0.
			Color color = ((index == 0) ? EFFECT_COLOR_0 : ((index == 1) ? EFFECT_COLOR_1 : ((index == 2) ? EFFECT_COLOR_2 : ((index == 3) ? EFFECT_COLOR_3 : EFFECT_COLOR_0))));
			GameObject cardObject = cardView.GameObject;
			Effect effect;
			if (cardView.CardInfo.IsUnit)
			{
				effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_1, cardObject);
			}
			else if (cardView.CardInfo.IsField)
			{
				effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_2, cardObject);
			}
			else
			{
				// For cards that are neither unit nor field, choice-brave cards get the hero-skill
				// frame, which is stopped again when the card cannot be played as one; other cards
				// get frame 3.
				BattleCardBase targetCard = m_TargetCards.ElementAt(index);
				if (CardMaster.IsChoiceBraveCardCheck(targetCard.CardId))
				{
					effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_HEROSKILL_1, cardObject);
					if (!targetCard.CanPlayAsChoiceBraveCard)
					{
						effect = GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_FRAME_HEROSKILL_1, cardObject);
					}
				}
				else
				{
					effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_3, cardObject);
				}
			}
			effect.transform.localScale = EFFECT_SCALE;
			// The frame takes the card's layer, which is 31 after ShiftLayer.
			effect.gameObject.SetLayer(cardObject.layer, true);
			effect.ChangeParticleColor(color);
		}

		/// <summary>
		/// Nine cards: four columns give halfWidth 350, and rows of five put indices 0-4 at x -350,
		/// -175, 0, 175, 350 with y 150, and 5-8 at x -350 to 175 with y -150. Zero cards return an
		/// empty list.
		/// </summary>
		public static IList<Vector3> CalculatePositions(int count, bool isChoice)
		{
			if (count > 9)
			{
				return null;
			}
			IList<Vector3> positions = new List<Vector3>();
			// A single card sits at the centre with no choice offset or scaling.
			if (count == 1)
			{
				positions.Add(new Vector3(0f, 0f, -20f));
				return positions;
			}
			// At most four columns; nine cards use rows of five, spread across the same width.
			int columnCount = ((count <= 3) ? count : 4);
			int rowLength = ((count == 9) ? 5 : columnCount);
			// Half-width shrinks by 100 per missing column: 2 cards span -150..150, 3 span
			// -250..250, and 4 or more span -350..350.
			float halfWidth = 350f - (4 - columnCount) * 100f;
			float width = halfWidth * 2f;
			int rowCount = ((count <= 4) ? 1 : 2);
			for (int i = 0; i < count; i++)
			{
				int column = i % rowLength;
				// Columns are spaced evenly from -halfWidth to +halfWidth; rowLength is at least 2
				// here because count 1 returned above.
				float x = -halfWidth + column / (rowLength - 1f) * width;
				float y = 0f;
				if (rowCount == 1)
				{
					y = 0f;
					if (isChoice)
					{
						y += -35f;
					}
				}
				else
				{
					y = -150f;
					// Indices below rowLength form the top row; 5 to 8 cards fill four on top and
					// the rest below.
					if (i / rowLength + 1 <= 1)
					{
						y = 150f;
					}
				}
				Vector3 position = new Vector3(x, y, -20f);
				if (isChoice)
				{
					// The offset is added before scaling: a 3-card choice's first slot (-250, -35,
					// -20) becomes (-250, 15, -20), then (-425, 25.5, -34).
					position += CHOICE_CARD_POSITION_OFFSET;
					position *= 1.7f;
				}
				positions.Add(position);
			}
			return positions;
		}
	}
}
