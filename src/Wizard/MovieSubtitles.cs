/*
 * Shows timed subtitles over a playing movie, then destroys its own game object. PlaySubtitles
 * parses CSV rows of text, start time and end time. It then runs a coroutine that compares each
 * entry against MovieManager's seek position, showing and clearing the label in list order. If the
 * subtitle preference is off, the object is destroyed at once without parsing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	
	/// <summary>
	/// ムービー再生時の字幕表示
	/// </summary>
	public class MovieSubtitles : MonoBehaviour
	{	
		/// <summary>
		/// 字幕表示データ
		/// </summary>
		private class SubtitlesData
		{
			/// <summary>
			/// 字幕のテキストデータ
			/// </summary>
			public string		Text			{get; private set;}
			/// <summary>
			/// 字幕表示開始時間
			/// </summary>
			public int			StartPositionTime{get; private set;}
			/// <summary>
			/// 字幕表示終了時間
			/// </summary>
			public int			EndPositionTime	{get; private set;}

			public SubtitlesData(string text, int startPositionTime, int endPositionTime)
			{
				Text				= text;
				StartPositionTime	= startPositionTime;
				EndPositionTime		= endPositionTime;
			}
		}

		/// <summary>
		/// 字幕表示状態
		/// </summary>
		enum eStateSubtitles
		{
			/// <summary>
			/// 表示待機中
			/// </summary>
			READY = 0,
			/// <summary>
			/// 表示開始待ち
			/// </summary>
			WAIT_DISPLAY_START,
			/// <summary>
			/// 表示終了待ち
			/// </summary>
			WAIT_DISPLAY_END,
			/// <summary>
			/// 表示終了
			/// </summary>
			FINISH,
		}

		[SerializeField]
		private UILabel		_labelMovieSubtitles	= null;
		
		/// <summary>
		/// 字幕表示開始
		/// </summary>
		public void PlaySubtitles(string subtitlesCSV)
		{
			if(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES) == false)
			{
				Finish();
				return;
			}
			
			List<SubtitlesData>	subtitlesDataList	= ParseSubtitlesData(subtitlesCSV);

			// 子オブジェクトも含めてSystemUIレイヤーに変更する
			this.gameObject.SetLayer(LayerMask.NameToLayer("SystemUI"), true);
			_labelMovieSubtitles.gameObject.SetActive(true);
			
			StartCoroutine(ISubtitlesOnPlayMovie(subtitlesDataList));
		}

		public void Finish()
		{
			GameObject.Destroy(this.gameObject);
		}
		
		/// <summary>
		/// CSVファイルを解析し字幕表示用データを作成
		/// </summary>
		private List<SubtitlesData> ParseSubtitlesData(string subtitlesCSV)
		{
			List<SubtitlesData>	listData	= new List<SubtitlesData>();
			
			foreach (System.Collections.ArrayList row in Cute.Utility.ConvertCSV(subtitlesCSV, true))
			{
				// Each row needs at least three columns, and the second and third must be
				// integers, since int.Parse throws otherwise.
				var textDataArray	= (string[])row.ToArray(typeof (string));
				// textDataArray:[0]	テキスト
				// textDataArray:[1]	表示開始時間
				// textDataArray:[2]	表示終了時間
			
				var text			= textDataArray[0];
				var startTime		= int.Parse(textDataArray[1]);
				var endTime			= int.Parse(textDataArray[2]);
			
				listData.Add(new SubtitlesData(text, startTime, endTime));
			}
			return listData;
		}
		
		/// <summary>
		/// 字幕表示
		/// </summary>
		private IEnumerator ISubtitlesOnPlayMovie(List<SubtitlesData> subtitlesDataList)
		{
			var	index	= 0;
			SubtitlesData	data	= null;
			var state = eStateSubtitles.READY;

			_labelMovieSubtitles.text	= string.Empty;

			// continue re-runs the switch in the same frame, so several state changes can happen
			// at once; break leaves the switch and waits one frame at the yield.
			while (true)
			{
				switch (state)
				{
				case eStateSubtitles.READY:
					// An empty list goes straight to FINISH on the first pass, so the object is
					// destroyed without showing any text.
					if (index < subtitlesDataList.Count)
					{
						data	= subtitlesDataList[index];
						state	= eStateSubtitles.WAIT_DISPLAY_START;
					}
					else
					{
						state	= eStateSubtitles.FINISH;
					}
					continue;
					
				case eStateSubtitles.WAIT_DISPLAY_START:
					// Comparisons are strict. For an entry from 1000 to 3000, the text appears
					// once the seek position exceeds 1000 and clears once it exceeds 3000, and the
					// next entry is then checked in the same frame.
					if (MovieManager.GetSeekPosition() > data.StartPositionTime)
					{
						_labelMovieSubtitles.text	= data.Text;
						state						= eStateSubtitles.WAIT_DISPLAY_END;
						continue;
					}
					break;
				
				case eStateSubtitles.WAIT_DISPLAY_END:
					if (MovieManager.GetSeekPosition() > data.EndPositionTime)
					{
						_labelMovieSubtitles.text	= string.Empty;
						state	= eStateSubtitles.READY;
						// Entries are taken in list order only, so an entry whose times have
						// already passed is shown and cleared within one frame.
						index++;
						continue;
					}
					break;
					
				case eStateSubtitles.FINISH:
					break;
				}

				if (state == eStateSubtitles.FINISH)
				{
					break;
				}

				yield return null;
			}

			Finish();
		}
	}
}
