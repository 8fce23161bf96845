using UnityEngine;

/// <summary>
/// 背景の BGM とカードを置いたときのエフェクト (GameMgr のサウンドとエフェクトを使う部分)
/// </summary>
public abstract partial class BackGroundBase
{
    /// <summary>
    /// フィールドの BGM: 指定された BGM、指定がなければバトルの BGM (BGMManager がバトルの画面に選ぶもの。
    /// 鳴っていればそのまま)
    /// </summary>
    public void PlayBgm()
    {
        if (_bgmId == BGM_NONE)
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.BATTLE);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(_bgmId);
        }
    }

    /// <summary>カードを置いたときのフィールドのエフェクト</summary>
    public virtual void StartFieldSetEffect(Vector3 pos = default(Vector3))
    {
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1, pos, null);
    }
}
