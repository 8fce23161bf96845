/*
 * Tells the server that the my-page battle flow has finished. When the response reports an
 * unfinished battle, it refreshes class and rank data and shows an interruption dialog.
 * SetParameter reads a stored flag from PlayerPrefsWrapper into the request and then resets it to
 * 0, so each stored value is sent once. After a successful base check, Parse applies treasure and
 * upgrade-treasure-box data whenever they are present. The dialog, reward and freebie updates
 * happen only when check_unfinished_battle is nonzero and the cached my-page data says an
 * unfinished battle exists.
 */
using LitJson;
using System;
using UnityEngine;

namespace Wizard
{
    public class MyPageFinishBattleTask : BaseTask
    {
        public class MyPageFinishBattleParam : BaseParam
        {
            /// <summary>
            /// self_disconnect_replace_to_log
            /// </summary>
            public int SDTRB = 0;

            public MyPageFinishBattleParam() { }
        }

        
        /// <summary>
        /// Must be set before Parse runs; when it is null, the dialog's OnClose is not assigned.
        /// </summary>
        public Action UnfinishedBattleDialogCloseCallBack { get; set; }
        
        public MyPageFinishBattleTask()
        {
            type = ApiType.Type.MypageFinishBattle;
        }
        
        public void SetParameter()
        {
            MyPageFinishBattleParam param = new MyPageFinishBattleParam();
            // The value is read before the reset below, so this request carries the stored flag
            // and the next call sends 0 unless the flag is stored again.
            param.SDTRB = (int)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.SELF_DISCONNECT_OPEN_STATUS_TO_REPLACE_LOG);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.SELF_DISCONNECT_OPEN_STATUS_TO_REPLACE_LOG, 0f);
            Params = param;
        }

        /// <summary>
        /// パース用関数
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;
            
            
            // Stays 0 when the key is absent or null, which skips the whole unfinished-battle
            // block below.
            int check_unfinished_battle = 0;
            string checkUnfinishedBattle = "check_unfinished_battle";
            if (ResponseData["data"].Keys.Contains(checkUnfinishedBattle) && ResponseData["data"][checkUnfinishedBattle] != null) {
                check_unfinished_battle = ResponseData["data"][checkUnfinishedBattle].ToInt();
            }

            if (ResponseData["data"].Keys.Contains("treasure_info"))
            {
                JsonData treasureInfo = ResponseData["data"]["treasure_info"];
                if ( treasureInfo != null) {
                    Data.MyPageNotifications.data.CampaignBattleWin.Parse(treasureInfo);
                }
            }
            // TreasureBoxCp also receives data_headers along with the box info.
            if(ResponseData["data"].TryGetValue("upgrade_treasure_box_info", out JsonData upgradeTreasureBoxInfo)) {
                Data.TreasureBoxCp.Parse(upgradeTreasureBoxInfo, ResponseData["data_headers"]);
            }
            
            if (check_unfinished_battle != 0)
            {
                // classはここで更新しないとまずい 他にLoad.uniqueがなさそうだし
                // とりあえずここで更新しています
                GameMgr.GetIns().GetDataMgr().SetClassPrm(ResponseData["data"]["user_class_list"], ResponseData["data"]["user_rank_match_list"]);
                // The user rank is parsed from the same data object right after the class
                // parameters are set from user_class_list and user_rank_match_list.
                Data.Load.data.ParseUserRank(ResponseData["data"]);

                // 試合中断通知ダイアログ
                if (Data.MyPage.data.IsExistUnfinishedBattle && check_unfinished_battle != 0)
                {
                    // The dialog is created before its content is known; layout, depth, close
                    // handler and text are filled in afterwards based on the result code.
                    DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                    dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                    dialog.SetPanelDepth(15, false);
                    if (UnfinishedBattleDialogCloseCallBack != null)
                    {
                        dialog.OnClose = UnfinishedBattleDialogCloseCallBack;
                    }
                    // Case 1 picks the text by is_win (0, 1 or 2), and any other is_win value sets
                    // no title or text. If reading is_win throws, the catch shows a generic
                    // message instead. Case 2 and the default case share the same title and text.
                    switch (check_unfinished_battle)
                    {
                    case 1:
                        try {
                            switch(ResponseData["data"]["is_win"].ToInt()){
                            case 0:
                                dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                dialog.SetText(Data.SystemText.Get("Battle_0478"),false);
                                // Only case 1 sets Size.M; cases 2 to 4 leave the size as created.
                                dialog.SetSize(DialogBase.Size.M);
                                break;
                            case 1:
                                dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                dialog.SetText(Data.SystemText.Get("Battle_0479"),false);
                                dialog.SetSize(DialogBase.Size.M);
                                break;
                            case 2:
                                dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                dialog.SetText(Data.SystemText.Get("Battle_0480"),false);
                                dialog.SetSize(DialogBase.Size.M);
                                break;
                            }
                        } catch {
                            dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                            dialog.SetText(Data.SystemText.Get("Battle_0402"),false);
                            dialog.SetSize(DialogBase.Size.M);
                        }
                        break;
                    case 2:
                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0412"));
                        dialog.SetText(Data.SystemText.Get("Battle_0401"), false);
                        break;
                    case 3:
                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                        dialog.SetText(Data.SystemText.Get("Battle_0413"), false);
                        break;
                    case 4:
                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                        dialog.SetText(Data.SystemText.Get("Battle_0474"), false);
                        break;
                    default:
                        dialog.SetTitleLabel(Data.SystemText.Get("Battle_0412"));
                        dialog.SetText(Data.SystemText.Get("Battle_0401"), false);
                        break;
                    }
                    // 現状、報酬のMypageFinishBattleで定義されているのはレコードウォール報酬のみ。1.0.4からはこれしか使わない予定。無理やり実装。
                    if (ResponseData["data"].Keys.Contains("reward_list"))
                    {
                        PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
                    }
                    
                    if (ResponseData["data"].Keys.Contains("freebie_status"))
                    {
                        // freebie_status is cast to FreebieStatusType by its integer value.
                        Data.ArenaData.CompetitionData.FreebieStatus = (ArenaCompetition.FreebieStatusType)ResponseData["data"]["freebie_status"].ToInt();
                    }
                }
            }

            return ret;
        }
    }
}
