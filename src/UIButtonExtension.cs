/*
 * Adds an extension method that copies one NGUI button's tint, sprite-swap, timing and click
 * settings onto another, letting a second button match an existing one.
 */
using UnityEngine;

static public class UIButtonExtension
{
	static public void CopyButtonParameters (this UIButton dst, UIButton src)
	{
		dst.tweenTarget = src.tweenTarget;
		dst.hover = src.hover;
		dst.pressed = src.pressed;
		dst.disabledColor = src.disabledColor;
		dst.duration = src.duration;
		dst.dragHighlight = src.dragHighlight;
		dst.hoverSprite = src.hoverSprite;
		dst.pressedSprite = src.pressedSprite;
		dst.disabledSprite = src.disabledSprite;
		dst.hoverSprite2D = src.hoverSprite2D;
		dst.pressedSprite2D = src.pressedSprite2D;
		dst.disabledSprite2D = src.disabledSprite2D;
		dst.pixelSnap = src.pixelSnap;
		// onClick is assigned by reference, so both buttons then share one delegate list.
		dst.onClick = src.onClick;
	}
}
