/*
 * Shows background download progress as a percentage label and a gauge, updated every frame from
 * the completed size against the total. When progress reaches 100%, it holds for half a second,
 * fades out over half a second and then destroys itself. A total of zero destroys it at once.
 */
using UnityEngine;
using Cute;

namespace Wizard
{
	// 背景DLの進捗表示
	public class BgDownloadInfo : MonoBehaviour
	{
		[SerializeField]
		private UILabel _label;

		[SerializeField]
		private UIGauge _progressBar;

		private float? _finishedTime;
		private const float DISAPPEAR_TIME_S = 0.5f;

		private TweenAlpha _alpha;

		private void Update()
		{
			var currentSize = Toolbox.ResourcesManager.GetDownloadCompletedSize();
			var totalSize = Title.ResourceDownloader.BgDownloadSize;
			if (Mathf.Approximately(totalSize, 0.0f))
			{
				Destroy(gameObject);
				return;
			}

			var percent = currentSize / totalSize;

			if (percent >= 1.0f)
			{
				percent = 1.0f;

				if (_finishedTime == null)
				{
					_finishedTime = Time.realtimeSinceStartup;
				}
				else
				{
					// しばらくそのままにしておいてから、フェードアウト
					if (Time.realtimeSinceStartup - _finishedTime.Value > DISAPPEAR_TIME_S)
					{
						if (_alpha == null)
						{
							_alpha = TweenAlpha.Begin(gameObject, DISAPPEAR_TIME_S, 0.0f);
						}
						else if (_alpha.value == 0.0f)
						{
							Destroy(gameObject);
						}
					}
				}
			}

			_label.text = (percent * 100.0f).ToString("0.0") + "%";
			_progressBar.Value = percent;
		}
	}
}
