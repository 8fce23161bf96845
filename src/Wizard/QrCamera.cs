/*
 * Runs the deck QR scanning screen, either from a live webcam or from an image file picked in a
 * file dialog. SetCallBacks must be called first, since both paths end by invoking the success or
 * failure callback. In camera mode, StartQRCamera prepares the first webcam device and starts
 * PlayCamera, which sizes the overlay, camera image, blue frame and label once real frames arrive.
 * Update then decodes every frame until any text appears, stops the camera and passes the text to
 * QRCodeUtility.SetDeckFromQRCodeText. In file mode, the chosen image is decoded once in the same
 * way. Both paths destroy the passed-in qrCameraObject after reporting, and StopQRCamera hides the
 * UI and releases the loaded texture group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Cute;
using SFB;
using System.IO;
using System;

namespace Wizard
{
	public class QrCamera : MonoBehaviour
	{
		[SerializeField]
		private GameObject _cameraRoot = null;

		/// <summary>
		/// Its size is adjusted in SetupWebCam and then drives the camera image size and the blue
		/// frame size in PlayCamera.
		/// </summary>
		[SerializeField]
		private UITexture _halfTransparentTexture = null;

		[SerializeField]
		private UITexture _backGroundTexture = null;

		[SerializeField]
		private UITexture _cameraTexture = null;

		[SerializeField]
		private UISprite _blueFrameTexture = null;

		[SerializeField]
		private UITexture _cameraRollTexture = null;

		/// <summary>
		/// Last decoded text, from either a camera frame or an image file.
		/// </summary>
		private string _qrCodeCameraText;

		public UIButton backButton
		{
			get { return _backButton; }
			private set { _backButton = value; }
		}
		[SerializeField]
		private UIButton _backButton = null;

		[SerializeField]
		private UILabel _descriptionTextLabel = null;

		private WebCamTexture _webCamTexture = null;
		/// <summary>
		/// Both callbacks are invoked through Call; they stay null until SetCallBacks runs.
		/// </summary>
		private Action _qrScanSuccessee = null;
		private Action<string> _qrScanFailed = null;
		/// <summary>
		/// Destroyed once a scan result is reported or when the file dialog is cancelled.
		/// </summary>
		private GameObject _qrCameraObject;

		/// <summary>
		/// Compared with Screen.orientation every frame in Update, to detect a flip between the
		/// landscape orientations.
		/// </summary>
		private ScreenOrientation 	_preScreenOrientation = ScreenOrientation.LandscapeLeft;
		/// <summary>
		/// Filled by SetupWebCam, then released and cleared by StopQRCamera.
		/// </summary>
		private List<string> 		_resourcePathList = new List<string>();
		private CardMaster.CardMasterId _cardMasterId = CardMaster.CardMasterId.Default;

		private const float DESCRIPTION_TEXT_OFFSET = 30.0f;

		private const string HALF_TRANSPARENT_TEXTURE_PATH = "512black_82transparent";

		void Awake()
		{
			_cameraRoot.gameObject.SetActive(false);
		}

		public void SetCallBacks(Action qrScanSuccessee, Action<string> qrScanFailed)
		{
			_qrScanSuccessee 	= qrScanSuccessee;
			_qrScanFailed 		= qrScanFailed;
		}

		enum Mode
		{
			None,
			Camera,
			CameraRoll
		}

		/// <summary>
		/// Set on the first LoadCameraRollImage call and never reset, so later loads on this
		/// instance do nothing.
		/// </summary>
		private bool loadCameraRollImageCalled = false;
		private bool webCameraSetSuccess = false;
		private Mode _currentMode = Mode.None;

		/// <summary>
		/// SetupWebCam runs before the device check, so the overlay texture load is queued even
		/// when no camera exists. LandscapeRight negates both scale axes, a 180 degree turn.
		/// onComplete fires right after PlayCamera starts, before its first yield has let frames
		/// arrive.
		/// </summary>
		public IEnumerator StartQRCamera(GameObject qrCameraObject, CardMaster.CardMasterId cardMasterId, Action onComplete, Action onFailed)
		{
			SetupWebCam();
			_cardMasterId = cardMasterId;
			
			if (!webCameraSetSuccess)
			{
				onFailed.Call();
				yield break;
			}
			
			_cameraRoot.gameObject.SetActive(true);

			_qrCameraObject = qrCameraObject;
			_preScreenOrientation = Screen.orientation;
			if (_preScreenOrientation == ScreenOrientation.LandscapeRight)
			{
				Vector3 scale = _cameraTexture.transform.localScale;
				scale.x = -scale.x;
				scale.y = -scale.y;
				_cameraTexture.transform.localScale = scale;
			}

			_currentMode = Mode.Camera;
			StartCoroutine(PlayCamera());

			onComplete.Call();
		}

		public void StartGetQRCodeFromImageFile(GameObject qrCameraObject, CardMaster.CardMasterId cardMasterId)
		{
			_cameraRollTexture.gameObject.SetActive(true);
			_cardMasterId = cardMasterId;
			_qrCameraObject = qrCameraObject;
			
			_currentMode = Mode.CameraRoll;
			var extensions = new[]
			{
				new ExtensionFilter("Image Files", "png", "jpg", "jpeg" ),
			};
			// Opens a single-selection dialog limited to png, jpg and jpeg files.
			string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel(Data.SystemText.Get("Card_0271"), "", extensions, false);
			
			// A cancelled dialog gives an empty array or an empty first path; both go to the else
			// branch.
			if (paths.Length > 0 && !string.IsNullOrEmpty(paths[0]))
			{
				LoadCameraRollImage(paths[0]);
			}
			else
			{
				// cancelした場合はここにくる
				UnityEngine.Object.Destroy(_qrCameraObject);
			}
		}

		/// <summary>
		/// Hides the UI and returns to Mode.None, so Update stops decoding, then releases the
		/// texture group and stops the webcam if it is playing.
		/// </summary>
		public void StopQRCamera()
		{
			_cameraRoot.gameObject.SetActive(false);
			_currentMode = Mode.None;
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_resourcePathList);
			_resourcePathList.Clear();
			StopCamera();
		}

		private void Update()
		{
			// カメラ起動中に呼ばれているので、コードが返ってくるまではカメラは止めない。
			if (_currentMode == Mode.Camera && _webCamTexture != null && _webCamTexture.isPlaying)
			{
				if (_preScreenOrientation != Screen.orientation)
				{
					ChangeCameraTextrueDirection();
				}
				// Any non-empty text stops scanning, even when it is not a deck URL; that case
				// reports Card_0267 through the failure callback.
				_qrCodeCameraText = QRCodeUtility.DecodeContentText(_webCamTexture);
				if (!string.IsNullOrEmpty(_qrCodeCameraText))
				{
					StopCamera();
					if (QRCodeUtility.SetDeckFromQRCodeText(_qrCodeCameraText, _cardMasterId))
					{
						_qrScanSuccessee.Call();
					}
					else
					{
						_qrScanFailed.Call(Data.SystemText.Get("Card_0267"));
					}
					UnityEngine.Object.Destroy(_qrCameraObject);
				}
			}
		}

		/// <summary>
		/// QRコード書き込み画面にてカメラ使用中に画面の向きを変勅したら画像を逆さまにさせた状態で表示させるため、その表示の向きを修正する処理。
		/// デッキ、カードリストの QRコード書き込みにて使用。
		/// </summary>
		private void ChangeCameraTextrueDirection()
		{
			// Both landscape cases negate both scale axes, undoing or applying the 180 degree
			// turn. Other orientations change nothing and leave _preScreenOrientation as it was.
			ScreenOrientation newScreenOrientation = Screen.orientation;
			switch (newScreenOrientation)
			{
				// LandscapeLeft から LandscapeRight に変わった時
				// LandscapeRight から LandscapeLeft に変わった時
				case ScreenOrientation.LandscapeLeft:
					_preScreenOrientation = Screen.orientation;
					Vector3 leftScale = _cameraTexture.transform.localScale;
					leftScale.x = -leftScale.x;
					leftScale.y = -leftScale.y;
					_cameraTexture.transform.localScale = leftScale;
					break;
				case ScreenOrientation.LandscapeRight:
					_preScreenOrientation = Screen.orientation;
					Vector3 rightScale = _cameraTexture.transform.localScale;
					rightScale.x = -rightScale.x;
					rightScale.y = -rightScale.y;
					_cameraTexture.transform.localScale = rightScale;
					break;
			}
		}

		private void SetupWebCam()
		{
			var resourceManager = Cute.Toolbox.ResourcesManager;
			_resourcePathList.Add(resourceManager.GetAssetTypePath(HALF_TRANSPARENT_TEXTURE_PATH, ResourcesManager.AssetLoadPathType.UiOtherTexture, false));
			// The texture group loads asynchronously on UIManager, so _halfTransparentTexture gets
			// its texture later, inside the callback.
			UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourcePathList, () =>
			{
				_halfTransparentTexture.mainTexture = resourceManager.LoadObject(resourceManager.GetAssetTypePath(HALF_TRANSPARENT_TEXTURE_PATH, ResourcesManager.AssetLoadPathType.UiOtherTexture, true), true, false) as Texture;
			}
				, true));

			// Webカメラデバイスを探す
			var devices = WebCamTexture.devices;
			if (devices != null && devices.Length > 0)
			{
				// The overlay is rescaled only when the screen ratio differs from 1.7777778.
				// Example: a 2.0 screen with a camera widget ratio of 1.7777778 scales the overlay
				// width by 1.125 (1600 becomes 1800) and keeps its height; a narrower screen
				// scales the height instead. The background is then matched to the overlay.
				float screenAspectRatio = (float) Screen.width / (float) Screen.height;
				if (screenAspectRatio != 1.7777778f)
				{
					float haftTransparentAspectRatio = _cameraTexture.aspectRatio;
					float holeWidthAdjusting = (screenAspectRatio < 1.7777778f) ? 1.0f : screenAspectRatio / haftTransparentAspectRatio;
					float holeHeightAdjusting = (screenAspectRatio < 1.7777778f) ? haftTransparentAspectRatio / screenAspectRatio : 1.0f;

					_halfTransparentTexture.SetDimensions(
						Mathf.CeilToInt((float) _halfTransparentTexture.width * holeWidthAdjusting),
						Mathf.CeilToInt((float) _halfTransparentTexture.height * holeHeightAdjusting)
					);
					_backGroundTexture.SetDimensions(
						Mathf.CeilToInt((float) _halfTransparentTexture.width),
						Mathf.CeilToInt((float) _halfTransparentTexture.height)
					);
				}

				// Uses the first device, requesting the screen size at 30 frames per second.
				_webCamTexture = new WebCamTexture(devices[0].name, Screen.width, Screen.height, 30);
				webCameraSetSuccess = true;
			}
			else
			{
				webCameraSetSuccess = false;
			}
		}

		private IEnumerator PlayCamera()
		{
			if (_webCamTexture == null || _webCamTexture.isPlaying)
			{
				yield break;
			}
			_halfTransparentTexture.ResizeCollider();
			_backGroundTexture.ResizeCollider();
			_cameraTexture.mainTexture = _webCamTexture;
			_descriptionTextLabel.gameObject.SetActive(false);
			_blueFrameTexture.gameObject.SetActive(false);
			// Elements stay hidden until their sizes are known from real camera frames.
			_cameraTexture.gameObject.SetActive(false);
			_halfTransparentTexture.gameObject.SetActive(false);
			_webCamTexture.Play();
			// Waits until either reported dimension is larger than 16.
			while (_webCamTexture.width <= 16 && _webCamTexture.height <= 16) { yield return null; }

			// _cameraTextureサイズと_cameraTextureに表示されているカメラサイズのアスペクト比を比較して、
			// 小さければ横幅の、大きければ縦幅の、同じなら比率をあわせる。
			float expectSizeAspect = (float) _halfTransparentTexture.width / (float) _halfTransparentTexture.height;
			float cameraPixelSizeAspect = (float) _webCamTexture.width / (float) _webCamTexture.height;
			if (expectSizeAspect > cameraPixelSizeAspect)
			{
				_cameraTexture.SetDimensions(
					Mathf.CeilToInt((float) _halfTransparentTexture.height / _webCamTexture.height * _webCamTexture.width),
					_halfTransparentTexture.height
				);
			}
			else if (Mathf.Approximately(expectSizeAspect, cameraPixelSizeAspect))
			{
				_cameraTexture.SetDimensions(_halfTransparentTexture.width, _halfTransparentTexture.height);
			}
			else
			{
				_cameraTexture.SetDimensions(
					_halfTransparentTexture.width,
					Mathf.CeilToInt((float) _halfTransparentTexture.width / _webCamTexture.width * _webCamTexture.height)
				);
			}

			_cameraTexture.SetDimensions(
				Mathf.CeilToInt(_cameraTexture.width * 0.8f),
				Mathf.CeilToInt(_cameraTexture.height * 0.8f));

			// Half of the overlay's shorter side, e.g. 900 * 0.5 = 450.
			int blueFrameSize = Mathf.FloorToInt(Mathf.Min(_halfTransparentTexture.width, _halfTransparentTexture.height) * 0.5f);

			_blueFrameTexture.SetDimensions(blueFrameSize, blueFrameSize);
			_blueFrameTexture.gameObject.SetActive(true);

			Vector3 descriptionPosition = _descriptionTextLabel.transform.localPosition;
			// Places the label above the frame's top edge, e.g. 225 + 30 = 255.
			descriptionPosition.y = blueFrameSize * 0.5f;
			descriptionPosition.y += DESCRIPTION_TEXT_OFFSET;
			_descriptionTextLabel.transform.localPosition = descriptionPosition;
			_descriptionTextLabel.gameObject.SetActive(true);

			// この処理がないとフレームが縮小して部屋に戻ってきた時、描画に不具合が出るので追加。
			// テクスチャの UV 座標の指定がおかしかったので、位置を調整しながらテクスチャの描画領域を広くする。
			float aspectRatio = (float)Screen.width / (float)Screen.height;
			Rect uvRect = new Rect();
			if (aspectRatio > 1.0f)
			{
				uvRect.height = 1.359375f;
				uvRect.width = uvRect.height * aspectRatio;
				uvRect.x = (1.0f - uvRect.width) * 0.5f;
				uvRect.y = (1.0f - uvRect.height) * 0.5f;
			}
			else
			{
				uvRect.width = 1.359375f;
				uvRect.height = uvRect.width / aspectRatio;
				uvRect.x = (1.0f - uvRect.width) * 0.5f;
				uvRect.y = (1.0f - uvRect.height) * 0.5f;
			}
			_halfTransparentTexture.uvRect = uvRect;

			_halfTransparentTexture.gameObject.SetActive(true);
			// Waits one frame after showing the overlay before showing the camera image.
			yield return null;

			_cameraTexture.gameObject.SetActive(true);
		}

		private void StopCamera()
		{
			// Does nothing when no webcam exists or it is already stopped, so it is safe to call
			// repeatedly.
			if (_webCamTexture == null || !_webCamTexture.isPlaying)
			{
				return;
			}
			_webCamTexture.Stop();
		}

		private void LoadCameraRollImage(string path)
		{
			if (!loadCameraRollImageCalled)
			{
				loadCameraRollImageCalled = true;
			}
			else
			{
				return;
			}
			
			// LoadImage replaces the 2x2 placeholder with the decoded image and its real size.
			byte[] bytes = File.ReadAllBytes(path);
			var texture = new Texture2D(2, 2);
			texture.LoadImage(bytes);
			
			_qrCodeCameraText = QRCodeUtility.DecodeContentText(texture.GetPixels32(), texture.width, texture.height, false);
			// The pixels have already been copied out, so the texture can be freed before parsing.
			UnityEngine.Object.Destroy(texture);
			bool parseSuccess = false;
			if (!string.IsNullOrEmpty(_qrCodeCameraText))
			{
				if (QRCodeUtility.SetDeckFromQRCodeText(_qrCodeCameraText, _cardMasterId))
				{
					_qrScanSuccessee.Call();
					parseSuccess = true;
				}
			}
			if (!parseSuccess)
			{
				// Text that decoded but did not parse reports Card_0267, the same message the
				// camera path uses; no decoded text reports Card_0268.
				string errorCode = !string.IsNullOrEmpty(_qrCodeCameraText) ? "Card_0267" : "Card_0268";
				_qrScanFailed.Call(Data.SystemText.Get(errorCode));
			}

			// Runs on both success and failure.
			UnityEngine.Object.Destroy(_qrCameraObject);
		}
	}
}
