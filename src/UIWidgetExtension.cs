/*
 * Copies a widget's anchors and anchor update mode from src onto dst, then its draw region, size,
 * colour, pivot, depth, aspect-ratio settings and collider auto-resize flag.
 */
using UnityEngine;

public static class UIWidgetExtension
{
	public static void CopyWidgetParameters(this UIWidget dst, UIWidget src)
	{
		dst.leftAnchor = src.leftAnchor;
		dst.rightAnchor = src.rightAnchor;
		dst.topAnchor = src.topAnchor;
		dst.bottomAnchor = src.bottomAnchor;
		dst.updateAnchors = src.updateAnchors;
		
		dst.drawRegion = src.drawRegion;
		dst.width = src.width;
		dst.height = src.height;
		dst.color = src.color;
		dst.pivot = src.pivot;

		dst.depth = src.depth;
		dst.aspectRatio = src.aspectRatio;
		dst.keepAspectRatio = src.keepAspectRatio;
		dst.autoResizeBoxCollider = src.autoResizeBoxCollider;
	}
}
