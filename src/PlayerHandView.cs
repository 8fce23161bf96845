/*
 * Lays out the player's hand and moves the leader UI when the hand gains or loses focus.
 * Rearranging goes to a player hand control and becomes instant while the battle manager reports
 * recovery. Focus and unfocus run the base effect in parallel with tweens of the EP panel, the
 * life icon and, in Avatar format, the brave choice button. The target positions come from the
 * FIXEDUSE_COST_INFO preference: Flat when it is set, Fan otherwise.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class PlayerHandView : HandViewBase {

    /// <summary>
    /// Values are used as array indices: Fan is 0 and Flat is 1. Reordering them changes which
    /// position entry is picked.
    /// </summary>
    public enum LeaderUILayout {
        Fan,
        Flat,
    }

    static readonly Vector3 EP_PANEL_REGULAR_POSITION = Global.EP_PANEL_POSITION_PLAYER;
    /// <summary>
    /// One entry per LeaderUILayout value, picked by the layout index when the hand is focused.
    /// </summary>
    static readonly Vector3[] EP_PANEL_ZOOM_POSITION = new Vector3[] {
        new Vector3(-229, 28.7f, 0),
        new Vector3(-229, 47, 0),
    };

    static readonly Vector3 LIFE_ICON_REGULAR_POSITION = new Vector3(2, 1.7f, 0);
    static readonly Vector3[] LIFE_ICON_ZOOM_POSITION = new Vector3[] {
        new Vector3(2, 2.2f, 0),
        new Vector3(2, 2.28f, 0),
    };

    /// <summary>
    /// Entry 0 is the regular button position and entry 1 the zoomed one. The chosen entry is the
    /// focused end of the button's move.
    /// </summary>
    static readonly Vector3[] PLAYER_CHOICE_BRAVE_BUTTON_ZOOM_POSITION = new Vector3[] {
        Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION,
        Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION_ZOOM,
    };

    private readonly GameObject _epPanel;

    protected IBattleCardView _classBattleCardView;

    // プレイヤーライフアイコン
    private GameObject _lifeIconRoot;
    /// <summary>
    /// Found on first use two parents above the class card's life label, then cached.
    /// </summary>
    private GameObject LifeIconRoot {
        get {
            if (_lifeIconRoot == null) {
                _lifeIconRoot = _classBattleCardView.CardTemplate.LifeLabelTemp.transform.parent.parent.gameObject;
            }
            return _lifeIconRoot;
        }
    }

    private readonly BattleManagerBase _battleMgr;
    private readonly GameObject _playerChoiceBraveButton;

    public PlayerHandView(GameObject gameObject, GameObject epPanel, IBattleCardView classBattleCardView, BattleManagerBase battleMgr, BattleCamera battleCamera, GameObject playerChoiceBraveButton) : base(gameObject, battleCamera) {
        _epPanel = epPanel;
        _classBattleCardView = classBattleCardView;
        _battleMgr = battleMgr;
        _playerChoiceBraveButton = playerChoiceBraveButton;
    }

    public override void SetClassBattleCardView(IBattleCardView classBattleCardView) {
        _classBattleCardView = classBattleCardView;
    }

    protected override void RearrangeHand(float rearrangeTime, bool isNewReplayMoveTurn = false) {
        // リプレイ中の場合、リプレイ情報を取り出すための配布のシャッフルはアニメーションを無くす
        if (BattleManagerBase.GetIns().IsRecovery) {
            rearrangeTime = 0f;
        }

        _handControl.RearrangeHand(rearrangeTime, _battleCardViewList, isNewReplayMoveTurn);
    }

    public override VfxBase HandUnfocus() {
        // Unfocus sends the EP panel and life icon back to their regular positions and passes
        // moveUp true, so the button returns from the layout's entry to the regular position.
        var layout = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? LeaderUILayout.Flat : LeaderUILayout.Fan;
        // Parallel, so the leader UI starts moving together with the base unfocus instead of after
        // it.
        return ParallelVfxPlayer.Create(
            base.HandUnfocus(),
            ShiftLeaderUIVfx(EP_PANEL_REGULAR_POSITION, LIFE_ICON_REGULAR_POSITION, PLAYER_CHOICE_BRAVE_BUTTON_ZOOM_POSITION[(int)layout], true)
        );
    }

    public override VfxBase HandFocus() {
        var layout = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? LeaderUILayout.Flat : LeaderUILayout.Fan;
        return ParallelVfxPlayer.Create(
            base.HandFocus(),
            ShiftLeaderUIVfx(EP_PANEL_ZOOM_POSITION[(int)layout], LIFE_ICON_ZOOM_POSITION[(int)layout], PLAYER_CHOICE_BRAVE_BUTTON_ZOOM_POSITION[(int)layout], false)
        );
    }

    /// <summary>
    /// Returns an empty effect once the battle has ended. moveUp only sets the direction of the
    /// button's move, while the panel and icon go straight to the given positions over
    /// REARRANGE_TIME.
    /// </summary>
    private VfxBase ShiftLeaderUIVfx(Vector3 epPanelPosition, Vector3 lifeIconPosition, Vector3 choiceBlaveButtonPosition, bool moveUp) {
        if (_battleMgr.IsBattleEnd) {
            return NullVfx.GetInstance();
        }

        return InstantVfx.Create(() => {
            iTween.MoveTo(_epPanel, iTween.Hash("position", epPanelPosition, "time", REARRANGE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(LifeIconRoot, iTween.Hash("position", lifeIconPosition, "time", REARRANGE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            if (Data.CurrentFormat == Format.Avatar) {
                // When moveUp is false, the button goes from the regular y to the entry's y. In
                // Fan layout, entry 0 is the regular position, so from and to are equal and the
                // button stays put.
                var from = moveUp ? choiceBlaveButtonPosition.y : Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION.y;
                var to = moveUp ? Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION.y : choiceBlaveButtonPosition.y;
                _playerChoiceBraveButton.GetComponent<PlayerChoiceBraveButtonUI>().MoveFocus(from, to);
            }
        });
    }

    /// <summary>
    /// Same sequence as the enemy hand, except the touched card rises 50 local units: y 120 ends at
    /// 170.
    /// </summary>
    public override VfxBase AsyncTouchCard(GameObject card) {
        var sequential = SequentialVfxPlayer.Create();

        sequential.Register(InstantVfx.Create(() => {
            RearrangeHand(WATCH_REARRANGE_TIME);
        }));

        sequential.Register(WaitVfx.Create(WATCH_REARRANGE_TIME));

        sequential.Register(InstantVfx.Create(() => {
            iTween.MoveTo(card, iTween.Hash(
                "y", card.transform.localPosition.y + 50,
                "time", WATCH_REARRANGE_TIME,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad
            ));
        }));

        return sequential;
    }

    protected override HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera) {
        return new HandControlPlayer(handGameObject, battleCamera);
    }
}
