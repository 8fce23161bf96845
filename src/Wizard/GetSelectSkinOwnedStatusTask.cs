/*
 * Requests, for one pack id, the skin cards grouped by class and builds a dictionary from class to
 * card list. SetParameter sets the request parameters, sending the pack id as parent_gacha_id. On
 * success, Parse rebuilds the whole dictionary.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class GetSelectSkinOwnedStatusTask : BaseTask
    {
        public class SelectSkinCardListTaskParam : BaseParam
        {
            public int parent_gacha_id;
        }

        public Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> SkinCardListInClassDic
        {
            get;
            private set;
        }


        public GetSelectSkinOwnedStatusTask()
        {
            this.type = ApiType.Type.GetSelectSkinOwnedStatus;
        }

        public void SetParameter(int packId)
        {
            SelectSkinCardListTaskParam taskSet = new SelectSkinCardListTaskParam();
            taskSet.parent_gacha_id = packId;
            this.Params = taskSet;
        }

        protected override int Parse()
        {
            var _check_point_0 = base.Parse();
            if (_check_point_0 != ReturnCodeDef.Success)
            {
                return _check_point_0;
            }
            var _data_1 = (LitJson.JsonData)this.ResponseData["data"];

            this.SkinCardListInClassDic = new Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>>();

            // Every class from ClanType.MIN up to integer value 8 gets an entry, even if that
            // entry is an empty list, so callers can index any of these classes without a key
            // check.
            for (var clanType = CardBasePrm.ClanType.MIN; (int)clanType < 9; clanType++)
            {
                this.SkinCardListInClassDic[clanType] = new List<SelectSkinCardInfo>();

                // The response keys each class by its integer as text, so a class with value 3
                // reads data["3"]. Every child under that key becomes one SelectSkinCardInfo
                // tagged with that class, in the order the keys are listed.
                var _child_data_1 = _data_1[((int)clanType).ToString()];

                if (_child_data_1.Count != 0)
                {
                    var keys = new List<string>(_child_data_1.Keys);
                    for (var child_data_index = 0; child_data_index < keys.Count; child_data_index++)
                    {
                        var key = keys[child_data_index];
                        var selectSkinCardInfo = new SelectSkinCardInfo(_child_data_1[key], clanType);
                        this.SkinCardListInClassDic[clanType].Add(selectSkinCardInfo);
                    }
                }
            }
            return _check_point_0;
        }
    }
}
