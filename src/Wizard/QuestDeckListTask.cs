/*
 * For one quest stage, loads the deck list together with the formats and classes that earn a
 * bonus. On success, Parse first hands maintenance_card_list to the data manager and then builds
 * the deck groups under Format.All. Finally it rebuilds both bonus lists from scratch.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class QuestDeckListTask : BaseTask
    {
        public class QuestDeckListTaskParam : BaseParam
        {
            public int quest_stage_id;
        }

        public DeckGroupListData DeckGroupListData
        {
            get;
            private set;
        }

        public List<Format> BonusFormatList
        {
            get;
            private set;
        }

        public List<CardBasePrm.ClanType> BonusClassList
        {
            get;
            private set;
        }

        public QuestDeckListTask()
        {
            this.type = ApiType.Type.QuestGetDeckList;
        }

        public void SetParameter(int questStageId)
        {
            QuestDeckListTaskParam quest_info_get_param = new QuestDeckListTaskParam();
            quest_info_get_param.quest_stage_id = questStageId;

            this.Params = quest_info_get_param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            var data = this.ResponseData["data"];

            GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(this.ResponseData["data"]["maintenance_card_list"]);
            this.DeckGroupListData = new DeckGroupListData(data, Format.All);
            this.DeckGroupListData.RemoveUseSubClassDeckList(); // サブクラスデッキのFormatAll対戦時はサポートの表示を削除する。

            // デッキのボーナスフォーマットのIDリストを取得
            this.BonusFormatList = new List<Format>();
            // Each bonus format number is mapped through Data.ParseApiFormat. An empty
            // bonus_deck_format array gives an empty list rather than null.
            for (int data_index = 0; data_index < data["bonus_deck_format"].Count; data_index++)
            {
                this.BonusFormatList.Add(Data.ParseApiFormat(data["bonus_deck_format"][data_index].ToInt()));
            }

            // デッキのボーナスクラスのIDリストを取得
            this.BonusClassList = new List<CardBasePrm.ClanType>();
            for (int data_index = 0; data_index < data["bonus_class_id"].Count; data_index++)
            {
                // Class ids are cast straight to ClanType with no range check, so a number outside
                // the named members still yields a ClanType value.
                this.BonusClassList.Add((CardBasePrm.ClanType)data["bonus_class_id"][data_index].ToInt());
            }

            return result;
        }
    }
}
