/*
 * Drives the enemy's choice-brave button: it slides the button between a Y of 200 and
 * Global.ENEMY_CHOICE_BRAVE_BUTTON_POSITION.y by rewriting its NGUI widget's top and bottom
 * anchors, picks on/off sprites from the enemy's brave flags, starts or stops a pulsing effect and
 * shows a BP count. ShowButton and HideButton reach MoveHbpButtonAnchor through iTween's
 * "onupdate" name string, so that method's name and float parameter must stay as they are.
 */
using UnityEngine;

public class EnemyChoiceBraveButtonUI : UIBase
{
    /// <summary>
    /// Returns Vector3.zero when no BP label is assigned, so callers need no null check.
    /// </summary>
    public Vector3 BPLabelPosition { get { return _bpLabel != null ? _bpLabel.transform.position : Vector3.zero; } }

    [SerializeField]
    private UISprite _choiceBraveButtonSprite = null;
    [SerializeField]
    private UILabel _bpLabel = null;

    /* Const */
    private const int CHOICE_BRAVE_BUTTON_HEIGHT = 135;
    private const int CHOICE_BRAVE_BUTTON_WEIGHT = 135;
    private const string CHOICE_BRAVE_BUTTON_ON_SPRITE_NAME = "battle_icon_hero_enemy_on";
    private const string CHOICE_BRAVE_BUTTON_OFF_SPRITE_NAME = "battle_icon_hero_enemy_off";
    private const float HIDE_OFFSET = 450;
    private const float SHOW_OFFSET = 350;


    public void ShowButton(bool isNewReplay)
    {
        // A new replay jumps straight to the resting Y with no tween and does not activate the
        // object itself.
        if (isNewReplay)
        {
            MoveHbpButtonAnchor(Global.ENEMY_CHOICE_BRAVE_BUTTON_POSITION.y);
        }
        else
        {
            // Sets the start Y before activating, so the first visible frame already matches the
            // tween's from value of 200.
            MoveHbpButtonAnchor(200f);

            gameObject.SetActive(true);
            // ValueTo calls MoveHbpButtonAnchor on this object with each interpolated float for
            // 0.5 s, after a 0.1 s delay.
            iTween.ValueTo(gameObject, iTween.Hash("from", 200, "to", Global.ENEMY_CHOICE_BRAVE_BUTTON_POSITION.y, "time", 0.5f, "delay", 0.1f, "onupdate", "MoveHbpButtonAnchor", "easetype", iTween.EaseType.easeInOutExpo));
        }
    }

    public void HideButton()
    {
        // Refreshes the sprite and effect before the button slides back to Y 200.
        UpdateSprite();

        iTween.ValueTo(gameObject, iTween.Hash("from", Global.ENEMY_CHOICE_BRAVE_BUTTON_POSITION.y, "to", 200, "time", 0.5f, "onupdate", "MoveHbpButtonAnchor", "easetype", iTween.EaseType.easeInOutExpo));
    }

    public void UpdateSprite()
    {
        // The helpers below set a player sprite name first; the assignment after each call
        // overrides it, so the enemy on/off sprite is what stays.
        if (BattleManagerBase.GetIns().BattleEnemy.CanChoiceBraveThisTurn)
        {
            EnablePulsateEffectAndSprite();

            _choiceBraveButtonSprite.spriteName = CHOICE_BRAVE_BUTTON_ON_SPRITE_NAME;
        }
        else
        {
            DisablePulsateEffectAndSprite();

            _choiceBraveButtonSprite.spriteName = CHOICE_BRAVE_BUTTON_OFF_SPRITE_NAME;
        }
    }

    public void EnablePulsateEffectAndSprite()
    {
        GameMgr gameMgr = GameMgr.GetIns();

        _choiceBraveButtonSprite.spriteName = "battle_icon_hero_player_on";

        // The pulse runs only while an admin is watching and the enemy can choose brave at all;
        // otherwise any running pulse is stopped and the early return skips the start.
        if (!gameMgr.IsAdminWatch || !BattleManagerBase.GetIns().BattleEnemy.CanChoiceBrave)
        {
            gameMgr.GetEffectMgr().Stop(EffectMgr.EffectType.CMN_UI_HEROSKILL_1);
            return;
        }

        Effect effect = gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_HEROSKILL_1, transform.position, gameObject);
        if (effect != null)
        {
            // Puts the effect on the button's layer, so it is drawn by the camera that draws the
            // button.
            effect.gameObject.SetLayer(gameObject.layer, true);
        }
    }

    public void DisablePulsateEffectAndSprite()
    {
        GameMgr gameMgr = GameMgr.GetIns();

        gameMgr.GetEffectMgr().Stop(EffectMgr.EffectType.CMN_UI_HEROSKILL_1);
        _choiceBraveButtonSprite.spriteName = "battle_icon_hero_player_off";
    }

    private int SetYtoBottomAnchor(int posY)
    {
        // Half of 135 floors to 67, so posY 200 gives a bottom anchor of 133.
        int height = Mathf.FloorToInt(CHOICE_BRAVE_BUTTON_HEIGHT * 0.5f);
        return posY - height;
    }

    private int SetYtoTopAnchor(int posY)
    {
        // Integer division also gives 67, so posY 200 gives a top anchor of 267, centring a
        // 134-unit-tall widget on posY.
        int height = CHOICE_BRAVE_BUTTON_HEIGHT / 2;
        return posY + height;
    }

    public void SetHbpButtonAnchor(float posX, float posY, float posZ, GameObject container)
    {
        transform.localPosition = new Vector3(posX, posY, posZ);

        UIWidget widget = GetComponent<UIWidget>();
        widget.bottomAnchor.target = container.transform;
        widget.topAnchor.target = container.transform;

        // A relative value of 1 measures each absolute offset from the container's top edge.
        widget.bottomAnchor.relative = 1;
        widget.bottomAnchor.absolute = SetYtoBottomAnchor((int)posY);

        widget.topAnchor.relative = 1;
        widget.topAnchor.absolute = SetYtoTopAnchor((int)posY);
        widget.UpdateAnchors();
    }

    public void MoveHbpButtonAnchor(float posY)
    {
        UIWidget widget = GetComponent<UIWidget>();
        // The cast truncates toward zero, so a tweened 199.7 becomes 199.
        int posYInt = (int)posY;

        widget.bottomAnchor.relative = 1;
        widget.bottomAnchor.absolute = SetYtoBottomAnchor(posYInt);

        widget.topAnchor.relative = 1;
        widget.topAnchor.absolute = SetYtoTopAnchor(posYInt);
        widget.UpdateAnchors();
    }

    public void SetBp(int bp)
    {
        _bpLabel.text = bp.ToString();
    }
}
