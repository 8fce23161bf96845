/*
 * Lays out one arm of the branch from three segments: a horizontal first segment from the center,
 * a square corner past its far end, and an end segment after the corner. The sign of
 * horizontalLineLength picks the side. Textures, partial lengths and visibility are applied to the
 * three segments together.
 */
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
	public class OneToThreePartsParent : MonoBehaviour
	{
		public void SetPartsUI(float height, float lineTextureWidth, float side2Height, float horizontalLineLength, float side1XOffset, float additionalLengthSideInside)
		{
			this._side1.SetPos(side1XOffset, height);
			this._side1.SetPosInside(side1XOffset + additionalLengthSideInside, height);
			this._side1.SetDimensions((int)lineTextureWidth, (int)Mathf.Abs(horizontalLineLength));
			this._side1.SetInsideDimensions((int)lineTextureWidth, (int)Mathf.Abs(additionalLengthSideInside) + (int)Mathf.Abs(horizontalLineLength));
			// The corner sits one texture width past the arm's end, e.g. 296+24=320 on the right
			// and -320 on the left. The end segment starts one width further along y.
			float positionSide = (horizontalLineLength > 0f) ? (horizontalLineLength + lineTextureWidth) : (horizontalLineLength - lineTextureWidth);
			this._sideCorner.SetDimensions((int)lineTextureWidth, (int)lineTextureWidth);
			this._sideCorner.SetPos(positionSide, height);
			this._side2.SetPos(positionSide, height + lineTextureWidth);
			this._side2.SetDimensions((int)lineTextureWidth, (int)side2Height);
		}

		public void SetTextures(Texture side1Frame, Texture side1Inside, Texture cornerFrame, Texture cornerInside, Texture side2Frame, Texture side2Inside)
		{
			this._side1.SetTextures(side1Frame, side1Inside);
			this._sideCorner.SetTextures(cornerFrame, cornerInside);
			this._side2.SetTextures(side2Frame, side2Inside);
		}

		/// <summary>
		/// side2Legnth only controls visibility: at zero or below, the corner and end insides are
		/// hidden, while a positive value leaves them as they were.
		/// </summary>
		public void SetPartsUIForAnimation(int side1Length, int side2Legnth)
		{
			this._side1.SetInsideHeight(side1Length);
			if (side2Legnth <= 0)
			{
				this._sideCorner.SetInsideActive(false);
				this._side2.SetInsideActive(false);
			}
		}

		public void SetPartsActive(bool active)
		{
			this._side1.SetActive(active);
			this._sideCorner.SetActive(active);
			this._side2.SetActive(active);
		}

		public void SetInsidePartsActive(bool active)
		{
			this._side1.SetInsideActive(active);
			this._sideCorner.SetInsideActive(active);
			this._side2.SetInsideActive(active);
		}

		[SerializeField]
		private ChapterLineObject _side1;

		[SerializeField]
		private ChapterLineObject _sideCorner;

		[SerializeField]
		private ChapterLineObject _side2;
	}
}
