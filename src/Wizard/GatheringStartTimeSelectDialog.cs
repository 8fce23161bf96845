/*
 * Dialog with drum-roll selectors for day, hour, minute and, only when the text language is
 * English, AM/PM, used to pick a gathering start time. Initialize builds each drum from the
 * default time, placing it on the matching entry. Each drum's callback stores the picked value and
 * shows or hides that drum's up and down arrows. SelectTime combines the stored values, converting
 * a 12-hour pick to 24-hour through SelectHour, and Create passes the result to onDecide when OK
 * is pressed. Update copies the parent dialog's panel alpha onto the listed panels every frame, so
 * they fade with it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

namespace Wizard
{
	public class GatheringStartTimeSelectDialog : MonoBehaviour
	{
		[SerializeField]UtilityDrumrollScroll _daySelectDrum;
		[SerializeField]UtilityDrumrollScroll _hourSelectDrum;
		[SerializeField]UtilityDrumrollScroll _minuteSelectDrum;
		[SerializeField]UtilityDrumrollScroll _amPmSelectDrum;
		[SerializeField]UIPanel[] _alphaAnimationPanel;
		[SerializeField]GameObject _daySelectArrowUp;
		[SerializeField]GameObject _daySelectArrowDown;
		[SerializeField]GameObject _hourSelectArrowUp;
		[SerializeField]GameObject _hourSelectArrowDown;
		[SerializeField]GameObject _minuteSelectArrowUp;
		[SerializeField]GameObject _minuteSelectArrowDown;
		[SerializeField]GameObject _ampmSelectArrowUp;
		[SerializeField]GameObject _ampmSelectArrowDown;
		[SerializeField]GameObject _amPmSelectRoot;
		[SerializeField]GameObject _rootObject;

		/// <summary>
		/// Local position of the root used when the AM/PM column is shown.
		/// </summary>
		readonly Vector3 ENG_ROOT_POSITION = new Vector3( -65.0f, 0.0f, 0.0f );
		
		List<DateTime> _dayList = new List<DateTime>();
		List<int> _hourList = new List<int>();
		List<int> _minuteList = new List<int>();
		DialogBase _parentDialog;
		
		DateTime _selectDay;
		int _selectHour;
		int _selectMinute;
		bool _isAm;

		/// <summary>
		/// Five days are offered, the first being the day of the current time plus
		/// MINUTE_SELECT_INTERVAL minutes.
		/// </summary>
		const int DAY_SELECT_LIMIT = 5;
		/// <summary>
		/// Step of the minute drum; 15 gives entries 00, 15, 30 and 45.
		/// </summary>
		public const int MINUTE_SELECT_INTERVAL = 15;
		public const int DEFAULT_START_TIME_MINUTE = 16;
		const int AM_INDEX = 0;
		const int PM_INDEX = 1;
		/// <summary>
		/// In AM/PM mode 12 AM maps to 0, 12 PM stays 12, and other PM hours add 12: 3 PM gives 15,
		/// 3 AM gives 3.
		/// </summary>
		int SelectHour
		{
			get
			{
				if( !IsEnableAmPmSelect )
				{
					return _selectHour;
				}
				else
				{
					if( _selectHour == 12 )
					{
						return _isAm ? 0 : 12;
					}
					else
					{
						return _isAm ? _selectHour : _selectHour + 12;
					}
				}
			}
		}
		/// <summary>
		/// Seconds are always zero, and only the date parts of _selectDay are used.
		/// </summary>
		DateTime SelectTime{ get{ return new DateTime( _selectDay.Year, _selectDay.Month, _selectDay.Day, SelectHour, _selectMinute, 0 ); } }
		/// <summary>
		/// AM/PM mode depends only on the text language setting being English.
		/// </summary>
		bool IsEnableAmPmSelect{ get{ return Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Eng.ToString(); } }
		
		public static DialogBase Create(GameObject prefab, System.Action<DateTime> onDecide, DateTime defaultTime)
		{
			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetPanelDepth(14, false);
			dialog.SetTitleLabel( Data.SystemText.Get("MyPage_0082") );
			
			var startDialog = GameObject.Instantiate(prefab).GetComponent<GatheringStartTimeSelectDialog>();
			dialog.SetObj(startDialog.gameObject);
			startDialog.Initialize(defaultTime, dialog);
			
			// SelectTime is read when the button is pressed, so it reflects the drums' final
			// positions.
			dialog.onPushButton1 = ()=> { onDecide(startDialog.SelectTime); };
			return dialog;
		}

		void Initialize(DateTime defaultTime, DialogBase parent)
		{
			_parentDialog = parent;
			InitializeDaySelectDrum(defaultTime);
			InitializeHourSelectDrum(defaultTime);
			InitializeMinuteSelectDrum(defaultTime);
			if( IsEnableAmPmSelect )
			{
				_rootObject.transform.localPosition = ENG_ROOT_POSITION;
				InitializeAmPmSelectDrum();
			}
			_amPmSelectRoot.SetActive( IsEnableAmPmSelect );
		}
		
		void InitializeDaySelectDrum(DateTime defaultTime)
		{
			int defaultIndex = 0;
			List<string> dayTextList = new List<string>();
			DateTime day = PlayerStaticData.UserTime.GetNowTime();
			// Near midnight the list starts on the next day: 23:50 plus 15 minutes is 00:05 of the
			// next day.
			day = day.AddMinutes(MINUTE_SELECT_INTERVAL);
			string dayFormat = Data.SystemText.Get("System_DateLong");
			CultureInfo cultureInfo = new CultureInfo(Data.SystemText.Get("System_CultureInfo"), false);
			
			for (int i=0; i<DAY_SELECT_LIMIT; ++i)
			{
				int year = day.Year;
				int month = day.Month;
				int d = day.Day;
				// If the default date is not among the five days, defaultIndex stays 0 and the
				// first day is selected.
				if( year == defaultTime.Year && month == defaultTime.Month && d == defaultTime.Day )
				{
					defaultIndex = i;
				}

				dayTextList.Add( day.ToString(dayFormat, cultureInfo));
				_dayList.Add( day );
				day = day.AddDays(1);
			}
			
			_selectDay = _dayList[defaultIndex];
			// Called directly so the selection and arrows are set before the drum coroutine has
			// built anything.
			DaySelectCallBack( defaultIndex );
			StartCoroutine( _daySelectDrum.CreateDrumrollScroll_Coroutine(dayTextList, defaultIndex, DaySelectCallBack) );
		}
		
		void InitializeHourSelectDrum(DateTime defaultTime)
		{
			int defaultIndex = 0;
			List<string> hourStringList = new List<string>();
			int firstHour = 0;
			int endHour = 23;
			int defaultHour = defaultTime.Hour;
			// In 12-hour mode the default is converted: 0 becomes 12 AM, 12 becomes 12 PM, 15
			// becomes 3 PM, and 1 to 11 stay AM.
			if( IsEnableAmPmSelect )
			{
				firstHour = 1;
				endHour = 12;
				_isAm = true;
				if( defaultHour == 0 )
				{
					defaultHour = 12;
				}
				else if( defaultHour == 12 )
				{
					_isAm = false;
				}
				else if( defaultHour > 12 )
				{
					defaultHour = defaultHour - 12;
					_isAm = false;
				}
			}
			for( int i = firstHour; i <= endHour; ++i )
			{
				hourStringList.Add( i.ToString( "00" ) );
				if( i == defaultHour )
				{
					// Index is counted from the first listed hour, so in 12-hour mode hour 3 is
					// index 2.
					defaultIndex = ( i - firstHour );
				}
				_hourList.Add( i );
			}
			_selectHour = _hourList[defaultIndex];
			HourSelectCallBack( defaultIndex );
			StartCoroutine( _hourSelectDrum.CreateDrumrollScroll_Coroutine( hourStringList, defaultIndex, HourSelectCallBack ) );
		}
		
		void InitializeMinuteSelectDrum(DateTime defaultTime)
		{
			int defaultIndex = 0;
			List<string> minuteStringList = new List<string>();
			for (int i=0; i<60; i+=MINUTE_SELECT_INTERVAL)
			{
				minuteStringList.Add( i.ToString( "00" ) );
				// Only exact multiples of the interval match; a default minute of 10 leaves index
				// 0, which is 00.
				if( i == defaultTime.Minute )
				{
					defaultIndex = i / MINUTE_SELECT_INTERVAL;
				}
				_minuteList.Add( i );
			}
			_selectMinute = _minuteList[defaultIndex];
			MinuteSelectCallback( defaultIndex );
			StartCoroutine( _minuteSelectDrum.CreateDrumrollScroll_Coroutine( minuteStringList, defaultIndex, MinuteSelectCallback ) );
		}
		
		void DaySelectCallBack(int index)
		{
			_selectDay = _dayList[index];
			_daySelectArrowUp.SetActive( index > 0 );
			_daySelectArrowDown.SetActive( index < _dayList.Count - 1 );
		}
		
		void HourSelectCallBack(int index)
		{
			_selectHour = _hourList[index];
			_hourSelectArrowUp.SetActive( index > 0 );
			_hourSelectArrowDown.SetActive( index < _hourList.Count - 1 );
		}
		
		void MinuteSelectCallback(int index)
		{
			_selectMinute = _minuteList[index];
			_minuteSelectArrowUp.SetActive( index > 0 );
			_minuteSelectArrowDown.SetActive( index < _minuteList.Count - 1 );
		}

		void InitializeAmPmSelectDrum()
		{
			// Reads the _isAm value that InitializeHourSelectDrum set, so the hour drum must be
			// initialized first.
			int defaultIndex = _isAm ? AM_INDEX : PM_INDEX;
			List<string> amPmList = new List<string>();
			amPmList.Add( Data.SystemText.Get( "System_0059" ) );
			amPmList.Add( Data.SystemText.Get( "System_0060" ) );
			StartCoroutine( _amPmSelectDrum.CreateDrumrollScroll_Coroutine( amPmList, defaultIndex, AmPmSelectCallBack ) );
			AmPmSelectCallBack( defaultIndex );
		}

		void AmPmSelectCallBack( int index )
		{
			_isAm = ( index == AM_INDEX ) ? true : false;
			// With only two entries, AM shows just the down arrow and PM just the up arrow.
			_ampmSelectArrowUp.SetActive( index != AM_INDEX );
			_ampmSelectArrowDown.SetActive( index == AM_INDEX );
		}
		
		void Update()
		{
			// Needs Initialize to have set _parentDialog, which Create does right after
			// instantiating the prefab.
			float panelAlpha = _parentDialog.PanelAlpha;
			
			foreach( var alphaPanel in _alphaAnimationPanel )
			{
				if( alphaPanel != null )
				{
					alphaPanel.alpha = panelAlpha;
				}
			}
		}
	}
}
