/*
 * Splits the one-to-three branch into a mirrored left part and right part, and forwards layout,
 * texture, animation and visibility calls to them. Layout passes the left part a negative arm
 * length and the right part a positive one, with opposite half-width offsets, so that both insides
 * start at x=0.
 */
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class OneToThreeObject : MonoBehaviour
	{
		/// <summary>
		/// With a 24 texture width, the left part gets offset -12 and extra +12, and the right part
		/// +12 and -12. Each inside therefore starts at x=0 and runs 308 for a 296 arm.
		/// </summary>
		public void SetPartsUI(float height, float lineTextureWidth, float side2Height, float horizontalLineLength)
		{
			float leftSide1XOffset = lineTextureWidth / 2f;
			float rightSide1XOffset = -lineTextureWidth / 2f;
			this._leftParts.SetPartsActive(true);
			this._rightParts.SetPartsActive(true);
			this._leftParts.SetPartsUI(height, lineTextureWidth, side2Height, -horizontalLineLength, -(lineTextureWidth / 2f), leftSide1XOffset);
			this._rightParts.SetPartsUI(height, lineTextureWidth, side2Height, horizontalLineLength, lineTextureWidth / 2f, rightSide1XOffset);
		}

		/// <summary>
		/// Both sides use the straight frame for their first and end segments, and the corners
		/// differ by side. Each side uses its own inside texture for both of its straight segments.
		/// </summary>
		public void SetTextures(Texture straightLineFrame, Texture leftCornerFrame, Texture rightCornerFrame, Texture leftStraightInside, Texture rightStraightInside, Texture leftCornerInside, Texture rightCornerInside)
		{
			this._leftParts.SetTextures(straightLineFrame, leftStraightInside, leftCornerFrame, leftCornerInside, straightLineFrame, leftStraightInside);
			this._rightParts.SetTextures(straightLineFrame, rightStraightInside, rightCornerFrame, rightCornerInside, straightLineFrame, rightStraightInside);
		}

		/// <summary>
		/// Only LEFT and RIGHT animate a part; CENTER and None leave both parts untouched.
		/// </summary>
		public void SetPartsUIForAnimation(int side1Length, int side2Legnth, OneToThreeObject.AnimationPosition oneToThreeAnimationPosition)
		{
			if (oneToThreeAnimationPosition == OneToThreeObject.AnimationPosition.LEFT)
			{
				this._leftParts.SetPartsUIForAnimation(side1Length, side2Legnth);
				return;
			}
			if (oneToThreeAnimationPosition == OneToThreeObject.AnimationPosition.RIGHT)
			{
				this._rightParts.SetPartsUIForAnimation(side1Length, side2Legnth);
			}
		}

		public void SetPartsActive(bool leftActive, bool rightActive)
		{
			this._leftParts.SetPartsActive(leftActive);
			this._rightParts.SetPartsActive(rightActive);
		}

		public void SetInsidePartsActive(bool leftActive, bool rightActive)
		{
			this._leftParts.SetInsidePartsActive(leftActive);
			this._rightParts.SetInsidePartsActive(rightActive);
		}

		[SerializeField]
		private OneToThreePartsParent _leftParts;

		[SerializeField]
		private OneToThreePartsParent _rightParts;

		public enum AnimationPosition
		{
			None = -1,
			LEFT,
			CENTER,
			RIGHT
		}
	}
}
