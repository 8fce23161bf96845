/*
 * Keeps a list of attached-skill records, one per owner. GetInfoFromOwner looks up an entry by
 * owner index and player flag, and on a miss it creates and stores a new one. AddInfo appends
 * without any check, and Clear empties the list in place.
 */
using System.Collections.Generic;

/// <summary>
/// サーバーから来たデータを除くEffectAttachedInfoデータの一覧
/// </summary>
public class AttachedSkillInfoReceiveDataCollection
{
    public List<AttachedSkillInfoReceiveData> InfoList { get; private set; }

    public AttachedSkillInfoReceiveDataCollection()
    {
        InfoList = new List<AttachedSkillInfoReceiveData>();
    }

    public void AddInfo(AttachedSkillInfoReceiveData info)
    {
        InfoList.Add(info);
    }

    public void Clear()
    {
        InfoList.Clear();
    }

    /// <summary>
    /// 指定したカードからの、情報を取得。
    /// もし指定したカードの情報が存在しない場合は、作成する。
    /// </summary>
    /// <param name="baseCardId"></param>
    /// <returns></returns>
    public AttachedSkillInfoReceiveData GetInfoFromOwner(int baseCardId, int ownerIndex, bool ownerIsPlayer)
    {
        // The scan is linear and the first match wins. baseCardId is not compared, so an entry
        // made for another card with the same owner is returned as is.
        for (int i = 0; i < InfoList.Count; i++)
        {
            if (InfoList[i].OwnerIndex == ownerIndex && InfoList[i].OwnerIsPlayer == ownerIsPlayer)
            {
                return InfoList[i];
            }
        }

        var sendData = new AttachedSkillInfoReceiveData(baseCardId, ownerIndex, ownerIsPlayer);

        // The new entry is stored before it is returned, so a later call with the same owner gets
        // this same instance.
        InfoList.Add(sendData);
        return sendData;
    }
}
