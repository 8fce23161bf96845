/*
 * Shows the battle-win campaign panel on My Page: its end time, how many boxes have been earned,
 * the box sprite and an optional special box. Init is a coroutine that keeps the panel hidden
 * until My Page data exists, then sets up from the CampaignBattleWin notification.
 * RedrawAfterSpecialWinRewardOpened undoes the special-box layout. Update then checks the
 * estimated server time once a minute and hides the panel once the campaign's end time has passed.
 */
using System.Collections;
using UnityEngine;

public class MyPageBattleCampaign : MonoBehaviour
{
	[SerializeField]
	private UILabel _timeLabel;

	[SerializeField]
	private GameObject _boxRoot;

	[SerializeField]
	private UILabel _boxLabel;

	[SerializeField]
	private UISprite _boxSprite;

	[SerializeField]
	private UILabel _specialBoxLabel;

	[SerializeField]
	private UISprite _specialBoxSprite;

	/// <summary>
	/// These constants match literals used directly in Init, RedrawAfterSpecialWinRewardOpened and
	/// Update.
	/// </summary>
	private const int SECONDS_PER_MINUTE = 60;

	private const string BOX_SPRITE_NAME = "box_campaign_";

	private const int BOX_NONE_LABEL_WIDTH = 50;

	private const int BOX_LABEL_WIDTH = 150;

	private const float NORMAL_BOXROOT_ORIGIN_POSITION = -5.8f;

	private const float NORMAL_BOXROOT_POSITION = -90f;

	/// <summary>
	/// Seconds left until the next end-time check. It starts at 0, so the first Update that sees My
	/// Page data runs the check at once.
	/// </summary>
	private float _updateTimer;

	public IEnumerator Init()
	{
		base.gameObject.SetActive(value: false);
		while (Wizard.Data.MyPage.data == null)
		{
			yield return null;
		}
		_specialBoxLabel.gameObject.SetActive(value: false);
		_specialBoxSprite.gameObject.SetActive(value: false);
		Wizard.CampaignBattleWin campaignBattleWin = Wizard.Data.MyPageNotifications.data.CampaignBattleWin;
		if (campaignBattleWin.IsInSessionCampaign)
		{
			base.gameObject.SetActive(value: true);
			_timeLabel.text = Wizard.Data.SystemText.Get("MyPage_0048", Wizard.ConvertTime.ToLocal(Wizard.ConvertTime.UnixTimeToDateTime(campaignBattleWin.EndUnixTime), Wizard.ConvertTime.FORMAT.TIME_DATE_LONG));
			if (campaignBattleWin.BoxGrade == Wizard.CampaignBattleWin.BOX_GRADE.NONE)
			{
				_boxLabel.width = 50;
				_boxLabel.text = Wizard.Data.SystemText.Get("MyPage_0046", campaignBattleWin.GetBoxNum.ToString(), campaignBattleWin.MaxBoxNum.ToString());
				_boxSprite.spriteName = "box_campaign_00";
				// The special box is shown only for the NONE grade, and only while its reward has
				// not been collected.
				if (campaignBattleWin.IsHaveSpecialWinReward && !campaignBattleWin.SpecialTreasureInfo.IsGotSpecialTreasureBox)
				{
					// Moves the regular box to the left to make room for the special box.
					// RedrawAfterSpecialWinRewardOpened moves it back to -5.8.
					_boxRoot.transform.localPosition = new Vector3(-90f, _boxRoot.transform.localPosition.y, _boxRoot.transform.localPosition.z);
					_specialBoxLabel.gameObject.SetActive(value: true);
					_specialBoxSprite.gameObject.SetActive(value: true);
				}
			}
			else
			{
				_boxLabel.width = 150;
				_boxLabel.text = Wizard.Data.SystemText.Get("MyPage_0047");
				// Sprite names are offset by one from the grade's numeric value, written as two
				// digits. A grade whose value is 3 gives "box_campaign_02".
				_boxSprite.spriteName = "box_campaign_" + ((int)(campaignBattleWin.BoxGrade - 1)).ToString("00");
			}
		}
		else
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void RedrawAfterSpecialWinRewardOpened()
	{
		Wizard.CampaignBattleWin campaignBattleWin = Wizard.Data.MyPageNotifications.data.CampaignBattleWin;
		_specialBoxLabel.gameObject.SetActive(value: false);
		_specialBoxSprite.gameObject.SetActive(value: false);
		_boxRoot.transform.localPosition = new Vector3(-5.8f, _boxRoot.transform.localPosition.y, _boxRoot.transform.localPosition.z);
	}

	private void Update()
	{
		if (Wizard.Data.MyPage.data != null)
		{
			_updateTimer -= Time.deltaTime;
			if (_updateTimer < 0f)
			{
				Wizard.CampaignBattleWin campaignBattleWin = Wizard.Data.MyPageNotifications.data.CampaignBattleWin;
				// Estimates the current server time by adding the real time elapsed since
				// SinceTime to ServerUnixTime.
				double num = (double)Wizard.Data.MyPage.data.ServerUnixTime + (double)Time.realtimeSinceStartup - Wizard.Data.MyPage.data.SinceTime;
				// Waits until the next whole minute. If num mod 60 is 45, the next check runs in
				// 15 seconds.
				_updateTimer = (float)(60.0 - num % 60.0);
				if (num > (double)Wizard.Data.MyPageNotifications.data.CampaignBattleWin.EndUnixTime)
				{
					campaignBattleWin.OnFinishCanpaignTime();
					base.gameObject.SetActive(value: false);
				}
			}
		}
	}
}
