/*
 * Forwards battle commands to a caller-supplied list of per-class information UI objects, so
 * battle code can drive all of them through one object. Nearly every method walks the list in
 * index order, skips null entries and passes the same call and arguments to each entry.
 * LoadResources instead collects each entry's load effect into one combined player and returns it
 * to the caller. HaveSpecificClassInformationUi reports whether the list holds the UI type paired
 * with a given clan. The last three methods reach their entries through ClassInfomationUIBase
 * rather than the interface type.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

public class ClassInformationUIController
{
    #region member fields

    /// <summary>
    /// The list is shared with the caller, because the constructor stores the reference it is
    /// given, so entries the caller adds or removes later are seen by every method here.
    /// </summary>
    readonly List<IClassInfomationUI> _classInformationUIList;

    #endregion member fields
    #region constructor

    //================================
    // コンストラクタ
    //================================
    public ClassInformationUIController(List<IClassInfomationUI> classInformationUIList)
    {
        // The list must not be null, since every method reads its Count before touching any entry.
        _classInformationUIList = classInformationUIList;
    }

    //================================
    // イベント設定
    //================================
    public void SetUpEvent(BattlePlayerBase player)
    {
        // Null entries are allowed and skipped, and the player goes unchanged to each remaining
        // entry in list order.
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].SetUpEvent(player);
            }
        }
    }

    //================================
    // リソースをロードする
    //================================
    public VfxBase LoadResources(Transform parent, bool isPlayer)
    {
        // The combined player is created even when the list is empty, so the caller always gets a
        // VfxBase back, with nothing registered in it.
        var vfx = ParallelVfxPlayer.Create();
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            // Every entry must be non-null here, because each entry's LoadResources result is
            // registered on the combined player in list order.
            vfx.Register(_classInformationUIList[i].LoadResources(parent, isPlayer));
        }

        return vfx;
    }

    //================================
    // 情報を表示する
    //================================
    public void ShowInfomation(bool playEffect = true)
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].ShowInfomation(playEffect);
            }
        }
    }

    /// <summary>
    /// 新リプレイ用
    /// </summary>
    public void NewReplayUpdateInfomation(NetworkBattleReceiver.ClassInfoUiInfo classInfo)
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].NewReplayUpdateInfomation(classInfo);
            }
        }
    }

    /// <summary>
    /// Returns true at the first entry whose runtime type matches the UI class that the switch
    /// pairs with clanType. An empty list, no matching entry, or a clan value with no case all give
    /// false. Null entries never match, because the is test is false for null. Example: with
    /// entries [null, RoyalInfomationUI] and ROYAL, index 0 fails, index 1 matches, and true is
    /// returned.
    /// </summary>
    public bool HaveSpecificClassInformationUi(CardBasePrm.ClanType clanType)
    {
        for (int i = 0; i < this._classInformationUIList.Count; ++i)
        {
            switch(clanType)
            {
                // MIN is paired with ElfInfomationUI, so asking about MIN checks for that UI type.
                case CardBasePrm.ClanType.MIN:
                    if(this._classInformationUIList[i] is ElfInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.ROYAL:
                    if (this._classInformationUIList[i] is RoyalInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.WITCH:
                    if (this._classInformationUIList[i] is WitchInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.DRAGON:
                    if (this._classInformationUIList[i] is DragonInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.NECRO:
                    if (this._classInformationUIList[i] is NecromanceInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.VAMPIRE:
                    if (this._classInformationUIList[i] is VampireInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.BISHOP:
                    if (this._classInformationUIList[i] is BishopInfomationUI)
                    {
                        return true;
                    }
                    break;
                case CardBasePrm.ClanType.NEMESIS:
                    if (this._classInformationUIList[i] is NemesisInfomationUI)
                    {
                        return true;
                    }
                    break;
            }
        }

        // Reached only after every entry has been tested without a match.
        return false;
    }

    //================================
    // 情報を非表示にする（アニメーションが再生される）
    //================================
    public void HideInfomation()
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].HideInfomation();
            }
        }
    }

    //================================
    // 他の情報を非表示にする
    //================================
    public void HideOtherInfomation()
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].HideOtherInfomation();
            }
        }
    }

    //================================
    // すべての情報を非表示にする
    //================================
    public void HideAllInfomation()
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].HideAllInfomation();
            }
        }
    }

    //================================
    // 復帰する
    //================================
    public void Recovery()
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].Recovery();
            }
        }
    }

    //================================
    // 選択中かどうかを設定する
    //================================
    public void SetIsSelect(bool isSelect)
    {
        // The same flag goes to every non-null entry, so all class UIs in the list share one
        // selection state.
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].SetIsSelect(isSelect);
            }
        }
    }

    //================================
    // カードにフォーカスを合わせているかどうかを設定する
    //================================
    public void SetInCardFocus(bool inCardFocus)
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].SetInCardFocus(inCardFocus);
            }
        }
    }

    //================================
    // タッチ可能かどうかを設定する
    //================================
    public void SetTouchable(bool isTouchable)
    {
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                _classInformationUIList[i].SetTouchable(isTouchable);
            }
        }
    }

    //================================
    // 適性情報表示UIの位置を調整する
    //================================
    public void SetClassInformationUiPosition(bool isPlayer)
    {
        // Each entry is reached through an as cast to ClassInfomationUIBase, so every non-null
        // entry must derive from that class for the call to arrive. isPlayer is passed through
        // unchanged.
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                (_classInformationUIList[i] as ClassInfomationUIBase).SetClassInformationUiPosition(isPlayer);
            }
        }
    }

    //================================
    // バトル中のステータスパネルの更新処理
    //================================
    public void UpdateStatusPanelOnBattle(bool isPlayer)
    {
        // This uses the same cast and forwarding as the position method, with isPlayer sent to
        // each non-null entry in list order.
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                (_classInformationUIList[i] as ClassInfomationUIBase).UpdateStatusPanelOnBattle(isPlayer);
            }
        }
    }


    //============================
    // バトルのフェーズが切り変わったので情報が変わってないか定期チェック
    //============================
    public void UpdateInfomation()
    {
        // Takes no arguments, so the caller can run it after any phase change without tracking
        // which entries changed. Each non-null entry, cast to ClassInfomationUIBase, does its own
        // recheck.
        for (int i = 0; i < this._classInformationUIList.Count; i++)
        {
            if (_classInformationUIList[i] != null)
            {
                (_classInformationUIList[i] as ClassInfomationUIBase).UpdateInfomation();
            }
        }
    }

    #endregion member functions
}
