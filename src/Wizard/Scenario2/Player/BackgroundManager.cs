/*
 * Shows a back and a front background texture on two RawImages and scales their shared root to fit
 * the screen. SetBackground only records the handles, and it hides at once any image whose handle
 * is null. Textures for non-null handles appear on the next ManualUpdate. When the back image's
 * resource id changes, OnChangeBackground is raised with the new id, or with null once the back is
 * cleared.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	public class BackgroundManager : MonoBehaviour
	{
		public event Action<string> OnChangeBackground;

		[SerializeField]
		private RectTransform _rootRectTransform;

		[SerializeField]
		private RawImage _backImage;

		[SerializeField]
		private RawImage _frontImage;

		/// <summary>
		/// Pending handle, applied once by ManualUpdate and then reset to null.
		/// </summary>
		private BackgroundHandle _nextBackHandle;

		private BackgroundHandle _nextFrontHandle;

		private string _currentBackImageName;

		private void Awake()
		{
			UnsetImage(this._backImage);
			UnsetImage(this._frontImage);
		}

		public void Init()
		{
			SetScreenDependentScale(1f);
		}

		public void ManualUpdate()
		{
			ApplyBackground();
		}

		public void SetBackground(BackgroundHandle backHandle, BackgroundHandle frontHandle)
		{
			_nextBackHandle = backHandle;
			_nextFrontHandle = frontHandle;
			if (backHandle == null)
			{
				UnsetImage(_backImage);
			}
			if (frontHandle == null)
			{
				UnsetImage(_frontImage);
			}
			// Computed even for a null handle, so clearing a shown back image raises the event
			// with null.
			string currentBackImageName = ((backHandle != null) ? backHandle.ResourceId : null);
			if (_currentBackImageName != currentBackImageName)
			{
				Cute.EventExtension.Call(this.OnChangeBackground, currentBackImageName);
				_currentBackImageName = currentBackImageName;
			}
		}

		private static void SetImage(RawImage image, BackgroundHandle handle)
		{
			SetImage(image, handle.GetTexture());
		}

		private static void SetImage(RawImage image, Texture2D texture)
		{
			// A null texture hides the image's GameObject instead of drawing an empty RawImage.
			image.gameObject.SetActive(texture != null);
			image.texture = texture;
		}

		private static void UnsetImage(RawImage image)
		{
			SetImage(image, (Texture2D)null);
		}

		private void ApplyBackground()
		{
			ApplyBackground(_backImage, ref this._nextBackHandle);
			ApplyBackground(_frontImage, ref this._nextFrontHandle);
		}

		private void ApplyBackground(RawImage image, ref BackgroundHandle handle)
		{
			if (!(handle == null))
			{
				SetImage(image, handle);
				handle = null;
			}
		}

		public void SetBackgroundImageColor(Color color)
		{
			this._backImage.color = color;
			this._frontImage.color = color;
		}

		public void ResetBackgroundImageColor()
		{
			SetBackgroundImageColor(Color.white);
		}

		public void SetScreenDependentScale(float scale)
		{
			_rootRectTransform.localScale = new Vector3(scale, scale, 1f);
		}

		public float CalculateScreenDependentScale(float screenAspect)
		{
			Rect rect = _rootRectTransform.rect;
			float width = rect.width;
			float height = rect.height;
			float rectAspect = width / height;
			// Example: a 1920x1080 root has rectAspect 1.78. A screenAspect of 2.0 is not
			// narrower, so the result is manualHeight*2.0/1920, which is 1.125 for manualHeight
			// 1080. A screenAspect of 1.5 takes the other branch and gives manualHeight/1080
			// instead.
			return ((!(screenAspect < rectAspect)) ? (UIManager.GetInstance().UIManagerRoot.manualHeight * screenAspect / width) : (UIManager.GetInstance().UIManagerRoot.manualHeight / height));
		}
	}
}
