/*
 * Draws one flowchart connector from a chapter node to one or more following chapters. It is built
 * from three segment objects: a trunk, a junction or end cap, and an arm or stem. The one-to-three
 * shape adds a branch object, which is spawned from a prefab the first time it is laid out.
 * UpdateLineForm lays out the segments from the line type and its length in 180-unit steps.
 * UpdateLineStatus picks lit or unlit textures from the per-route lock flags.
 * UpdateNodeHeightForAnimation trims the segments to partial lengths for the current animation
 * step. SetLineInfo and SetAnimationStep call these three in that order, and the order matters
 * because the branch object that the later two use is only created during layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cute;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class NextChapterLine : MonoBehaviour
	{
		/// <summary>
		/// Length of each horizontal arm. Corner arms and branch arms are sized to it, and the
		/// Step2 animation draws (int)(296*0.75)=222 of it.
		/// </summary>
		private int HORIZONTAL_LINE_LENGTH
		{
			get
			{
				return 296;
			}
		}

		/// <summary>
		/// Moves the draw-in animation to a new step. It rebuilds the full layout and textures
		/// first and only then trims to the step's partial heights, so every step starts from a
		/// fresh full form.
		/// </summary>
		public void SetAnimationStep(ChapterObject.LineLengthStep step)
		{
			this._animationStep = step;
			this.UpdateLineForm();
			this.UpdateLineStatus();
			this.UpdateNodeHeightForAnimation();
		}

		/// <summary>
		/// Copies the description into the fields and then rebuilds. Passing null rebuilds from the
		/// current fields, such as the serialized line type and the default length of 1. The lock
		/// list has no default value, so an earlier call must have supplied it before any rebuild
		/// reads it.
		/// </summary>
		public void SetLineInfo(NextChapterLine.NextChapterLineInfo info = null)
		{
			if (info != null)
			{
				this._lineType = info.Type;
				this._lineLength = info.Length;
				this._isNextChapterLockedList = info.IsToNextChapterLinesLockedList;
				this._animationStep = info.AnimationStep;
				this._lineAnimationType = info.AnimationType;
				this._oneToThreeAnimationPosition = info.OneToThreeAnimationPosition;
			}
			this.UpdateLineForm();
			this.UpdateLineStatus();
			this.UpdateNodeHeightForAnimation();
		}

		/// <summary>
		/// Passing a lock flag to GetTexture yields null when the route is locked, so locked routes
		/// get no lit inside texture. The entries read are [0] for straight and corner lines, [0]
		/// and [1] for Cross, and [0] to [2] for OneToThreeLine, so the list must be at least that
		/// long.
		/// </summary>
		public void UpdateLineStatus()
		{
			switch (this._lineType)
			{
			case NextChapterLine.LineType.StraightLine:
			{
				bool isLocked = this._isNextChapterLockedList[0];
				this._firstLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isLocked)));
				this._secondLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isLocked)));
				return;
			}
			case NextChapterLine.LineType.LeftCorner:
			{
				bool isLocked = this._isNextChapterLockedList[0];
				this._firstLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isLocked)));
				this._secondLine.SetTextures(this.GetTexture(NextChapterLine.LineType.LeftCorner, null), this.GetTexture(NextChapterLine.LineType.LeftCorner, new bool?(isLocked)));
				this._extraLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isLocked)));
				return;
			}
			case NextChapterLine.LineType.RightCorner:
			{
				bool isLocked = this._isNextChapterLockedList[0];
				this._firstLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isLocked)));
				this._secondLine.SetTextures(this.GetTexture(NextChapterLine.LineType.RightCorner, null), this.GetTexture(NextChapterLine.LineType.RightCorner, new bool?(isLocked)));
				this._extraLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isLocked)));
				return;
			}
			case NextChapterLine.LineType.Cross:
			{
				bool isCenterLocked = this._isNextChapterLockedList[1];
				// Counts the unlocked entries; the Select is an identity pass. Fewer unlocked
				// entries than the total means at least one entry is locked, e.g.
				// [false,true,false] gives 2 < 3, which is true.
				bool isAnyLocked = Enumerable.Count<bool>(Enumerable.ToList<bool>(Enumerable.Where<bool>(Enumerable.Select<bool, bool>(this._isNextChapterLockedList, (bool x) => x), (bool x) => !x))) < Enumerable.Count<bool>(this._isNextChapterLockedList);
				this._firstLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isCenterLocked)));
				this._secondLine.SetTextures(this.GetTexture(NextChapterLine.LineType.Cross, null), this.GetTexture(NextChapterLine.LineType.Cross, new bool?(isCenterLocked)));
				this._secondLine.SetInsideActive(false);
				// The stem above the junction is lit only when no entry is locked.
				this._extraLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isAnyLocked)));
				return;
			}
			case NextChapterLine.LineType.OneToThreeLine:
			{
				// This is a lazy query over the unlocked entries, so each Count below evaluates it
				// again.
				IEnumerable<bool> source = Enumerable.Where<bool>(Enumerable.Select<bool, bool>(this._isNextChapterLockedList, (bool x) => x), (bool x) => !x);
				bool isAllLocked = Enumerable.Count<bool>(source) == 0;
				bool isAnyLocked = Enumerable.Count<bool>(source) < Enumerable.Count<bool>(this._isNextChapterLockedList);
				// A locked center already makes the first condition true, so this equals the
				// center flag alone: the stem lights only when entry [1] is unlocked.
				bool isCenterAndAnyLocked = Enumerable.Count<bool>(source) < Enumerable.Count<bool>(this._isNextChapterLockedList) && this._isNextChapterLockedList[1];
				// The trunk stays lit while at least one of the three routes is unlocked, e.g.
				// [true,false,true] still lights it.
				this._firstLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isAllLocked)));
				this._secondLine.SetTextures(this.GetTexture(NextChapterLine.LineType.Cross, null), this.GetTexture(NextChapterLine.LineType.Cross, new bool?(isAnyLocked)));
				this._extraLine.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(isCenterAndAnyLocked)));
				// Each arm follows its own route: [0] lights the left arm and its corner, [2]
				// lights the right ones. This relies on UpdateLineForm having created
				// _oneToThreeObject beforehand.
				this._oneToThreeObject.SetTextures(this.GetTexture(NextChapterLine.LineType.StraightLine, null), this.GetTexture(NextChapterLine.LineType.LeftCorner, null), this.GetTexture(NextChapterLine.LineType.RightCorner, null), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(this._isNextChapterLockedList[0])), this.GetTexture(NextChapterLine.LineType.StraightLine, new bool?(this._isNextChapterLockedList[2])), this.GetTexture(NextChapterLine.LineType.LeftCorner, new bool?(this._isNextChapterLockedList[0])), this.GetTexture(NextChapterLine.LineType.RightCorner, new bool?(this._isNextChapterLockedList[2])));
				return;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Sizes and places the segments. Each chapter step spans 180 units and the line textures
		/// are 24 wide. The first line starts at the node, the second is the junction or cap on top
		/// of it, and the extra line is the arm or stem beyond that.
		/// </summary>
		public void UpdateLineForm()
		{
			this._firstLine.SetActive(true);
			this._secondLine.SetActive(true);
			switch (this._lineType)
			{
			case NextChapterLine.LineType.StraightLine:
			{
				int firstLineHeight = 80 + 180 * (this._lineLength - 1);
				this._firstLine.SetDimensions(24, firstLineHeight);
				this._secondLine.SetDimensions(24, 100);
				this._secondLine.SetPos(0f, firstLineHeight);
				this._extraLine.SetActive(false);
				break;
			}
			case NextChapterLine.LineType.LeftCorner:
				// SetHightBeforeNode has to run first, because the arm's y below is read from the
				// first line's height.
				this.SetHightBeforeNode();
				this._extraLine.SetActive(true);
				this._extraLine.SetRawPivot(UIWidget.Pivot.BottomRight);
				// The arm is pivoted at its bottom corner and turned a quarter turn so that it
				// runs sideways. Its inside is 308 long, 12 more than the 296 frame.
				this._extraLine.SetRotation(Quaternion.Euler(0f, 0f, -90f));
				// This is the junction height, e.g. min(156, 60)=60 for length 1.
				this._extraLine.SetPos(this.HALF_LINE_TEXTURE_WIDTH, Mathf.Min((float)(180 * this._lineLength - 24), this._firstLine.Height));
				this._extraLine.SetDimensions(24, this.HORIZONTAL_LINE_LENGTH);
				this._extraLine.SetInsideDimensions(24, this.HORIZONTAL_LINE_LENGTH + this.HALF_LINE_TEXTURE_WIDTH);
				break;
			case NextChapterLine.LineType.RightCorner:
				this.SetHightBeforeNode();
				this._extraLine.SetActive(true);
				this._extraLine.SetRawPivot(UIWidget.Pivot.BottomLeft);
				this._extraLine.SetRotation(Quaternion.Euler(0f, 0f, 90f));
				this._extraLine.SetPos(-this.HALF_LINE_TEXTURE_WIDTH, Mathf.Min((float)(180 * this._lineLength - 24), this._firstLine.Height));
				this._extraLine.SetDimensions(24, this.HORIZONTAL_LINE_LENGTH);
				this._extraLine.SetInsideDimensions(24, this.HORIZONTAL_LINE_LENGTH + this.HALF_LINE_TEXTURE_WIDTH);
				break;
			case NextChapterLine.LineType.Cross:
				this.SetHightBeforeNode();
				// When the center route is unlocked, the trunk inside is extended past its frame:
				// for length 1 it is min(74, 156)=74 against a 60-high frame.
				if (!this._isNextChapterLockedList[1])
				{
					this._firstLine.SetInsideDimensions(24, (int)Mathf.Min((float)(180 * (this._lineLength - 1) + 60 + this.HALF_LINE_TEXTURE_WIDTH + 2), (float)(180 * this._lineLength - 24)));
				}
				this._extraLine.SetActive(true);
				this._extraLine.SetRawPivot(UIWidget.Pivot.Bottom);
				this._extraLine.SetRotation(Quaternion.Euler(0f, 0f, 0f));
				// The stem frame starts just above the 24-high junction, while its inside starts
				// only 12 up, at the junction's middle.
				this._extraLine.SetPos(0f, this._secondLine.Pos.y + 24f);
				this._extraLine.SetPosInside(0f, this._secondLine.Pos.y + this.HALF_LINE_TEXTURE_WIDTH);
				// These fill the rest of the span. For length 1 the frame is 180-(60+24)=96 and
				// the inside is 180-60-12=108.
				this._extraLine.SetDimensions(24, 180 * this._lineLength - (this._firstLine.Height + this._secondLine.Height));
				this._extraLine.SetInsideDimensions(24, (int)(180 * this._lineLength - this._firstLine.Height - (float)this.HALF_LINE_TEXTURE_WIDTH));
				break;
			case NextChapterLine.LineType.OneToThreeLine:
			{
				this.SetHightBeforeNode();
				this._secondLine.SetInsideActive(false);
				bool isLeftLocked = this._isNextChapterLockedList[0];
				bool isCenterLocked = this._isNextChapterLockedList[1];
				bool isRightLocked = this._isNextChapterLockedList[2];
				// If any route is unlocked, the trunk inside is lengthened by 14 past its frame,
				// e.g. from 60 to 74. The stem inside then starts where that ends.
				if (!isCenterLocked || !isLeftLocked || !isRightLocked)
				{
					this._firstLine.SetInsideDimensions(this._firstLine.Width, (int)(this._firstLine.Height + (float)this.HALF_LINE_TEXTURE_WIDTH + 2f));
				}
				this._extraLine.SetActive(true);
				this._extraLine.SetRawPivot(UIWidget.Pivot.Bottom);
				this._extraLine.SetRotation(Quaternion.Euler(0f, 0f, 0f));
				this._extraLine.SetPos(0f, this._secondLine.Pos.y + 24f);
				this._extraLine.SetPosInside(0f, this._firstLine.InsideHeight);
				// The stem is 180 minus the trunk, e.g. 120 for a 60-high trunk. The same height
				// is passed to the branch object as the length of each arm's end segment.
				this._extraLine.SetDimensions(24, 180 - this._firstLine.Height);
				// The branch object is instantiated once, on the first OneToThreeLine layout, and
				// reused on later layouts.
				if (this._oneToThreeObject == null)
				{
					this._oneToThreeObject = NGUITools.AddChild(base.gameObject, this._oneToThreePrefab).GetComponent<OneToThreeObject>();
				}
				this._oneToThreeObject.gameObject.SetActive(true);
				// The arms start at the junction's y, use the 24 texture width and span the 296
				// horizontal length.
				this._oneToThreeObject.SetPartsUI(this._secondLine.Pos.y, 24f, this._extraLine.Height, this.HORIZONTAL_LINE_LENGTH);
				break;
			}
			}
			this.DestoryOneToThreePrefab();
		}

		private void DestoryOneToThreePrefab()
		{
			UnityEngine.Object.Destroy(this._oneToThreePrefab);
		}

		/// <summary>
		/// StepMax keeps the full form produced by UpdateLineForm. The enum's default value hides
		/// the parts that will animate. Any other step applies the heights from
		/// CalcStraightLineHeightForAnimation, indexed [0] first line, [1] second line and [2]
		/// extra line. For OneToThreeLine, [1] and [2] are instead the lengths of the arm and its
		/// end segment.
		/// </summary>
		public void UpdateNodeHeightForAnimation()
		{
			if (this._animationStep == ChapterObject.LineLengthStep.StepMax)
			{
				return;
			}
			if (this._animationStep == default(ChapterObject.LineLengthStep))
			{
				this.SetUpAnimationStartStep();
				return;
			}
			this.CalcStraightLineHeightForAnimation();
			switch (this._lineType)
			{
			case NextChapterLine.LineType.StraightLine:
				this._firstLine.SetHeightWithAnimationType(this._lineAnimationHeightList[0], this._lineAnimationType);
				this._secondLine.SetHeightWithAnimationType(this._lineAnimationHeightList[1], this._lineAnimationType);
				return;
			case NextChapterLine.LineType.LeftCorner:
			case NextChapterLine.LineType.RightCorner:
				this._firstLine.SetHeightWithAnimationType(this._lineAnimationHeightList[0], this._lineAnimationType);
				this._secondLine.SetHeightWithAnimationType(this._lineAnimationHeightList[1], this._lineAnimationType);
				this._extraLine.SetHeightWithAnimationType(this._lineAnimationHeightList[2], this._lineAnimationType);
				return;
			// Cross leaves the junction at its laid-out size; only the trunk and the stem grow.
			case NextChapterLine.LineType.Cross:
				this._firstLine.SetHeightWithAnimationType(this._lineAnimationHeightList[0], this._lineAnimationType);
				this._extraLine.SetHeightWithAnimationType(this._lineAnimationHeightList[2], this._lineAnimationType);
				return;
			case NextChapterLine.LineType.OneToThreeLine:
				this._firstLine.SetHeightWithAnimationType(this._lineAnimationHeightList[0], this._lineAnimationType);
				// The stem gets its full height only once the arms have started: Step2 gives
				// 180-74=106, and Step1 gives 0.
				this._extraLine.SetHeightWithAnimationType((this._lineAnimationHeightList[1] <= 0) ? 0 : (180 - this._lineAnimationHeightList[0]), this._lineAnimationType);
				this._oneToThreeObject.SetPartsUIForAnimation(this._lineAnimationHeightList[1], this._lineAnimationHeightList[2], this._oneToThreeAnimationPosition);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Hides the animated parts before the first step. For OneToThreeLine with InsideOnly, the
		/// frames stay and only the inside of the chosen route is hidden: LEFT hides the left arm,
		/// RIGHT the right arm, and CENTER the stem. FrameOnly, or a None position, changes nothing
		/// here.
		/// </summary>
		private void SetUpAnimationStartStep()
		{
			switch (this._lineType)
			{
			case NextChapterLine.LineType.StraightLine:
			case NextChapterLine.LineType.LeftCorner:
			case NextChapterLine.LineType.RightCorner:
			case NextChapterLine.LineType.Cross:
				this._firstLine.SetActiveWithAnimationType(false, this._lineAnimationType);
				this._secondLine.SetActiveWithAnimationType(false, this._lineAnimationType);
				this._extraLine.SetActiveWithAnimationType(false, this._lineAnimationType);
				return;
			case NextChapterLine.LineType.OneToThreeLine:
				if (this._lineAnimationType == NextChapterLine.LineAnimationType.InsideOnly)
				{
					this._firstLine.SetActive(true);
					if (this._oneToThreeAnimationPosition == OneToThreeObject.AnimationPosition.LEFT)
					{
						this._oneToThreeObject.SetInsidePartsActive(false, true);
						return;
					}
					if (this._oneToThreeAnimationPosition == OneToThreeObject.AnimationPosition.CENTER)
					{
						this._oneToThreeObject.SetInsidePartsActive(true, true);
						this._extraLine.SetInsideActive(false);
						return;
					}
					if (this._oneToThreeAnimationPosition == OneToThreeObject.AnimationPosition.RIGHT)
					{
						this._oneToThreeObject.SetInsidePartsActive(true, false);
						return;
					}
				}
				else if (this._lineAnimationType == NextChapterLine.LineAnimationType.Both)
				{
					this._firstLine.SetActiveWithAnimationType(false, this._lineAnimationType);
					this._secondLine.SetActiveWithAnimationType(false, this._lineAnimationType);
					this._extraLine.SetActiveWithAnimationType(false, this._lineAnimationType);
					// Both hides every frame and inside, including all of the branch object.
					this._oneToThreeObject.SetPartsActive(false, false);
				}
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// Sizes the trunk up to the junction for the non-straight types as 60 + 180*(length-1),
		/// e.g. 420 for length 3. The 24-square junction is then placed at its top.
		/// </summary>
		private void SetHightBeforeNode()
		{
			int height = 60 + 180 * (this._lineLength - 1);
			this._firstLine.SetDimensions(24, (int)Mathf.Min((float)height, (float)(180 * this._lineLength - 24)));
			this._secondLine.SetDimensions(24, 24);
			this._secondLine.SetPos(0f, Mathf.Min((float)(180 * this._lineLength - 24), this._firstLine.Height));
		}

		/// <summary>
		/// Builds the sprite name from a shape name plus a frame or lit-inside suffix, then loads
		/// it from the flow chart asset path. A null flag gives the frame, false gives the lit
		/// inside, and true returns null without loading anything. OneToThreeLine appends no shape
		/// name, so every caller passes a straight, corner or cross shape instead.
		/// </summary>
		private Texture GetTexture(NextChapterLine.LineType lineType, bool? islocked = null)
		{
			NextChapterLine.PartsType partsType = NextChapterLine.PartsType.Frame;
			if (islocked != null)
			{
				if (!islocked.Value)
				{
					partsType = NextChapterLine.PartsType.InsideOn;
				}
				else
				{
					return null;
				}
			}
			StringBuilder tempStringBuilder = UIUtil.GetTempStringBuilder();
			switch (lineType)
			{
			case NextChapterLine.LineType.StraightLine:
				tempStringBuilder.Append(ChapterSelectionAtlasSpriteNameDefine.CONNECTION_LINE_I);
				break;
			case NextChapterLine.LineType.LeftCorner:
				tempStringBuilder.Append(ChapterSelectionAtlasSpriteNameDefine.CONNECTION_LINE_LEFT_CORNER);
				break;
			case NextChapterLine.LineType.RightCorner:
				tempStringBuilder.Append(ChapterSelectionAtlasSpriteNameDefine.CONNECTION_LINE_RIGHT_CORNER);
				break;
			case NextChapterLine.LineType.Cross:
				tempStringBuilder.Append(ChapterSelectionAtlasSpriteNameDefine.CONNECTION_LINE_CROSS);
				break;
			}
			switch (partsType)
			{
			case NextChapterLine.PartsType.Frame:
				tempStringBuilder.Append(ChapterSelectionAtlasSpriteNameDefine.LINE_FRAME);
				break;
			case NextChapterLine.PartsType.InsideOn:
				tempStringBuilder.Append(ChapterSelectionAtlasSpriteNameDefine.LINE_ON);
				break;
			}
			return (Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(tempStringBuilder.ToString(), ResourcesManager.AssetLoadPathType.FlowChart, true), true, false) as Texture);
		}

		/// <summary>
		/// Shows or hides the three segments together; the branch object keeps its own active
		/// state.
		/// </summary>
		public void SetDisplayStatus(bool isShow)
		{
			this._firstLine.SetActive(isShow);
			this._secondLine.SetActive(isShow);
			this._extraLine.SetActive(isShow);
		}

		/// <summary>
		/// Picks the partial lengths for Step1 and Step2; any other step keeps the previous list.
		/// For a corner of length 3, Step1 gives [240,0,0], which is half the trunk span plus 60,
		/// and Step2 gives [420,24,222].
		/// </summary>
		private void CalcStraightLineHeightForAnimation()
		{
			switch (this._lineType)
			{
			case NextChapterLine.LineType.StraightLine:
				switch (this._animationStep)
				{
				case ChapterObject.LineLengthStep.Step1:
					this._lineAnimationHeightList = new List<int>
					{
						80,
						0,
						0
					};
					return;
				case ChapterObject.LineLengthStep.Step2:
					this._lineAnimationHeightList = new List<int>
					{
						100,
						40,
						0
					};
					return;
				default:
					return;
				}
			case NextChapterLine.LineType.LeftCorner:
			case NextChapterLine.LineType.RightCorner:
				switch (this._animationStep)
				{
				case ChapterObject.LineLengthStep.Step1:
					this._lineAnimationHeightList = new List<int>
					{
						(this._lineLength - 1) * 180 / 2 + 60,
						0,
						0
					};
					return;
				case ChapterObject.LineLengthStep.Step2:
					this._lineAnimationHeightList = new List<int>
					{
						(this._lineLength - 1) * 180 + 60,
						24,
						(int)(this.HORIZONTAL_LINE_LENGTH * 0.75f)
					};
					return;
				default:
					return;
				}
			// The trunk reaches the junction middle in both steps (72 for length 1), and Step2
			// adds the stem's remaining 180-72=108.
			case NextChapterLine.LineType.Cross:
				switch (this._animationStep)
				{
				case ChapterObject.LineLengthStep.Step1:
					this._lineAnimationHeightList = new List<int>
					{
						(this._lineLength - 1) * 180 + 60 + this.HALF_LINE_TEXTURE_WIDTH,
						0,
						0
					};
					return;
				case ChapterObject.LineLengthStep.Step2:
					this._lineAnimationHeightList = new List<int>
					{
						(this._lineLength - 1) * 180 + 60 + this.HALF_LINE_TEXTURE_WIDTH,
						0,
						180 - (60 + this.HALF_LINE_TEXTURE_WIDTH)
					};
					return;
				default:
					return;
				}
			// The trunk is fixed at 74, which matches its lit inside for length 1. Step2 adds 222
			// of arm and no end segment.
			case NextChapterLine.LineType.OneToThreeLine:
				switch (this._animationStep)
				{
				case ChapterObject.LineLengthStep.Step1:
					this._lineAnimationHeightList = new List<int>
					{
						60 + this.HALF_LINE_TEXTURE_WIDTH + 2,
						0,
						0
					};
					return;
				case ChapterObject.LineLengthStep.Step2:
					this._lineAnimationHeightList = new List<int>
					{
						60 + this.HALF_LINE_TEXTURE_WIDTH + 2,
						(int)(this.HORIZONTAL_LINE_LENGTH * 0.75f),
						0
					};
					return;
				default:
					return;
				}
			default:
				return;
			}
		}

		/// <summary>
		/// Half of the 24-wide line texture, used so that insides meet at the junction's middle.
		/// </summary>
		private int HALF_LINE_TEXTURE_WIDTH = 12;

		[SerializeField]
		private ChapterLineObject _firstLine;

		[SerializeField]
		private ChapterLineObject _secondLine;

		[SerializeField]
		private ChapterLineObject _extraLine;

		/// <summary>
		/// Null until the first OneToThreeLine layout creates it from _oneToThreePrefab.
		/// </summary>
		private OneToThreeObject _oneToThreeObject;

		[SerializeField]
		private NextChapterLine.LineType _lineType;

		/// <summary>
		/// Number of 180-unit chapter steps the line spans. It stays 1 until SetLineInfo supplies a
		/// value.
		/// </summary>
		private int _lineLength = 1;

		[SerializeField]
		private GameObject _oneToThreePrefab;

		[SerializeField]
		private ChapterObject.LineLengthStep _animationStep;

		/// <summary>
		/// The branch route that the OneToThreeLine animation draws. With None, the branch object's
		/// animation calls do nothing.
		/// </summary>
		private OneToThreeObject.AnimationPosition _oneToThreeAnimationPosition = OneToThreeObject.AnimationPosition.None;

		/// <summary>
		/// Lock flag per target route, true meaning locked: [0] is the left or only target, [1] the
		/// center and [2] the right.
		/// </summary>
		private List<bool> _isNextChapterLockedList;

		/// <summary>
		/// Three partial heights per animation step, filled in by
		/// CalcStraightLineHeightForAnimation.
		/// </summary>
		private List<int> _lineAnimationHeightList;

		private NextChapterLine.LineAnimationType _lineAnimationType;

		public enum LineType
		{
			StraightLine,
			LeftCorner,
			RightCorner,
			Cross,
			OneToThreeLine
		}

		public enum PartsType
		{
			Frame,
			InsideOn
		}

		public enum LineAnimationType
		{
			Both,
			FrameOnly,
			InsideOnly
		}

		/// <summary>
		/// Carries the values that SetLineInfo copies. The constructor does not set
		/// OneToThreeAnimationPosition, so it stays None unless assigned afterwards.
		/// </summary>
		public class NextChapterLineInfo
		{
			public NextChapterLine.LineType Type { get; set; }

			public int Length { get; set; }

			public ChapterObject.LineLengthStep AnimationStep { get; set; }

			public bool IsSpecialShowLine { get; set; }

			public bool IsBranchNode { get; set; }

			public NextChapterLine.LineAnimationType AnimationType { get; set; }

			public List<bool> IsToNextChapterLinesLockedList { get; set; } = new List<bool>();

			public OneToThreeObject.AnimationPosition OneToThreeAnimationPosition = OneToThreeObject.AnimationPosition.None;

			public NextChapterLineInfo(NextChapterLine.LineType type, int length, List<bool> isToNextChapterLinesLockedList, ChapterObject.LineLengthStep animationStep, bool isEndlessLine, bool isSpecialShowLine, NextChapterLine.LineAnimationType animationType)
			{
				this.Type = type;
				this.Length = length;
				this.IsToNextChapterLinesLockedList = isToNextChapterLinesLockedList;
				this.AnimationStep = animationStep;
				this.IsSpecialShowLine = isSpecialShowLine;
				this.AnimationType = animationType;
			}
		}
	}
}
