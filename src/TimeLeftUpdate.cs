/*
 * Writes a mail's remaining time into a label when UpdateTime is called. mailData is not
 * serialized, so it must be assigned from code.
 */
using System;
using UnityEngine;
using Wizard;

/*---------------------------------------------------------------------*//**
	@file 			TimeLeftUpdate.cs
	@brief			残り時間更新
*//*---------------------------------------------------------------------*/
public class TimeLeftUpdate : MonoBehaviour
{
    // Mailデータ.
    [NonSerializedAttribute]
    public MailData mailData;
    [SerializeField]
    public UILabel timeLeft;

	// 時間更新.
    public void UpdateTime() 
    {
        // With no mail set, the label keeps its current text.
        if (mailData != null)
        {
            var systemText = Data.SystemText;
            // 時間制限モード.
            if (mailData.limit_type == 1)
            {
                // A limit_type of 1 shows the time left until reward_limit_time.
                this.timeLeft.text = Mail.GetTimeLeft(this.mailData.reward_limit_time);
            }
            else
            {
                // Any other limit type shows a fixed system text.
                this.timeLeft.text = systemText.Get("Mail_0030");
            }
        }
    }
}
