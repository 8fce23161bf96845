using UnityEngine;

/// <summary>
/// 背景の BGM とカードを置いたときのエフェクト (GameMgr のサウンドとエフェクトを使う部分)
/// </summary>
public abstract partial class BackGroundBase
{
    public void PlayBgm()
    {
        GameMgr.GetIns().GetSoundMgr().PlayBGM(BgmName);
    }

    /// <summary>カードを置いたときのフィールドのエフェクト</summary>
    public virtual void StartFieldSetEffect(Vector3 pos = default(Vector3))
    {
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1, pos, null);
    }
}
