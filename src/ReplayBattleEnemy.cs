/*
 * Replays the opponent's side of a recorded battle. Each action method takes results that are
 * already decided, such as counts, damage, card info and death flags, and either forwards them to
 * the replay battle manager with this enemy as the acting player, or builds a SequentialVfxPlayer
 * itself. State changes like hand order, PP use and evolution happen when a method runs. Most view
 * updates run only when the returned vfx plays, so callers must play what each method returns, in
 * call order. Turns come in two steps: StartTurnControl resets per-turn state, and TurnStartFinish
 * later makes the enemy active and shows it thinking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Used in place of the live enemy so that replayed opponent actions take their results from the
/// record instead of computing them.
/// </summary>
public class ReplayBattleEnemy : BattleEnemy
{
    #region プロパティ
    /// <summary>
    /// Set by an "as" cast in the constructor, so it is null when the given manager is not a
    /// NewReplayBattleMgr. Nearly every method below dereferences it, so this class only works
    /// inside a replay.
    /// </summary>
    private NewReplayBattleMgr _replayBattleMgr;
    #endregion
    
    #region コンストラクタ
    //==================================================
    /// <summary>
    /// ReplayBattleEnemyコンストラクタ
    /// </summary>
    /// <param name="battleMgr"></param>
    //==================================================
    public ReplayBattleEnemy(BattleManagerBase battleMgr, BattleCamera battleCamera,
        BackGroundBase backGround, IInnerOptionsBuilder innerOptionsBuilder) : base(battleMgr, battleCamera, backGround, innerOptionsBuilder)
    {
        _replayBattleMgr = battleMgr as NewReplayBattleMgr;
    }
    #endregion

    #region ターン
    //==================================================
    /// <summary>
    /// ターン開始処理
    /// </summary>
    //==================================================
    public override VfxBase StartTurnControl(string log = "")
    {
        // Incremented before the per-turn flags are reset and before any vfx is built, so code
        // below that reads Turn sees the new turn.
        ++Turn;

        // Cleared at every turn start; Evolve sets it back to true.
        IsEpEvolveThisTurn = false;

        // ターンの進化ゲージ増加演出を登録
        var vfxPlayer = TurnEvolveControl(BattleView.EpIcon);

        // TurnStart returns NullVfx, so registering it adds no visible step. Its real work, the
        // replay manager's turn start, happens now rather than when the vfx plays.
        var vfx = TurnStart();
        vfxPlayer.Register(vfx);

        // The returned player holds the evolve gauge step plus the empty turn start step.
        return vfxPlayer;
    }

    //==================================================
    /// <summary>
    /// ターン開始の作業の処理
    /// </summary>
    //==================================================
    public override VfxBase TurnStart()
    {
        // 自分ターンではない
        _opponentBattlePlayer.IsSelfTurn = false;

        // リプレイ用のターン開始
        _replayBattleMgr.TurnStart(this);

        // Reset so a choice brave card can be played again this turn; PlayChoiceBraveCard sets it
        // to true.
        IsAlreadyChoiceBraveInThisTurn = false;

        // リプレイでは再現演出を行わないのでこの処理では演出を生成しない
        return NullVfx.GetInstance();
    }

    //==================================================
    /// <summary>
    /// 相手ターン開始理演出の処理
    /// </summary>
    /// <returns>VfxBase</returns>
    //==================================================
    public VfxBase TurnStartFinish()
    {
        // Activation and the thinking display are queued, not applied at once, so they take effect
        // only when the caller plays this vfx.
        SequentialVfxPlayer vfxPlayer = SequentialVfxPlayer.Create();

        // 相手ターン開始演出はリプレイでは考慮しないためアクティブを設定
        vfxPlayer.Register(InstantVfx.Create(() => SetActive()));

        // リプレイアニメつけないと思考中表示しながら待機時間作れないので追加
        vfxPlayer.Register(CreateThinkingVfx(BattleMgr));

        // The thinking vfx is what gives the replay a visible pause before the opponent's recorded
        // actions play.
        return vfxPlayer;
    }
    #endregion

    #region PP・BP
    //==================================================
    /// <summary>
    /// PP総量増加
    /// </summary>
    /// <param name="ownerCard">演出の所有者となるカード</param>
    /// <param name="addPpTotalCount">増加数</param>
    /// <returns>{VfxBase}PP総量増加演出</returns>
    //==================================================
    public VfxBase AddPpTotal(BattleCardBase ownerCard, int addPpTotalCount, int pp)
    {
        // The recorded pp value is passed through unchanged next to the increase count; nothing is
        // computed here.
        return _replayBattleMgr.AddPpTotal(ownerCard, this, addPpTotalCount, pp);
    }

    //==================================================
    /// <summary>
    /// PP増加
    /// </summary>
    /// <param name="ownerCard">演出の所有者となるカード</param>
    /// <param name="addPpCount">増加数</param>
    /// <returns>増加演出</returns>
    //==================================================
    public VfxBase AddPp(BattleCardBase ownerCard, int addPpCount)
    {
        // Forwards with this enemy as the player whose PP changes.
        return _replayBattleMgr.AddPp(ownerCard, this, addPpCount);
    }

    //==================================================
    /// <summary>
    /// BP増加
    /// </summary>
    /// <param name="ownerCard">演出の所有者となるカード</param>
    /// <param name="addBpCount">増加数</param>
    /// <returns>増加演出</returns>
    //==================================================
    public VfxBase AddBp(BattleCardBase ownerCard, int addBpCount)
    {
        // Forwards with this enemy as the player whose BP changes.
        return _replayBattleMgr.AddBp(ownerCard, this, addBpCount);
    }
    #endregion

    #region EP増加
    //==================================================
    /// <summary>
    /// EP増加
    /// </summary>
    /// <param name="ownerCard">演出の所有者となるカード</param>
    /// <param name="addEpCount">増加数</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <returns>増加演出</returns>
    //==================================================
    public VfxBase AddEp(BattleCardBase ownerCard, int addEpCount, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        // Passing true here and false in SetEp is the only difference between the two methods; the
        // manager decides how the count is applied.
        return _replayBattleMgr.EpModifier(ownerCard, this, addEpCount, true, effectInfo);
    }

    //==================================================
    /// <summary>
    /// EP設定
    /// </summary>
    /// <param name="ownerCard">演出の所有者となるカード</param>
    /// <param name="addEpCount">増加数</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <returns>設定演出</returns>
    //==================================================
    public VfxBase SetEp(BattleCardBase ownerCard, int addEpCount, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        // Same call as AddEp except for the false flag, so both share the manager's EP handling
        // and effect info.
        return _replayBattleMgr.EpModifier(ownerCard, this, addEpCount, false, effectInfo);
    }
    #endregion

    #region ドロー
    //==================================================
    /// <summary>
    /// ドロー演出
    /// </summary>
    /// <param name="drawList">ドローカードリスト</param>
    /// <param name="isSkipShuffle">アニメーション用しゃっふる省略フラグ</param>
    /// <param name="isOpenDrawSkill">ドローカードを使用するか(マリガンと記録カードの保留のときにはfalse)</param>
    /// <returns>ドロー演出</returns>
    //==================================================
    public VfxWithLoading DrawCard(List<BattleCardBase> drawList, List<NetworkBattleReceiver.CardInfo> cardInfoList, bool isSkipShuffle, bool isOpenDrawSkill)
    {
        // The manager builds the loading-aware draw vfx from the recorded card info. The local
        // draw animation is then added to its main vfx, so one object covers loading and
        // animation.
        VfxWithLoadingSequential vfxPlayer = _replayBattleMgr.DrawCard(this, drawList, cardInfoList);

        vfxPlayer.RegisterToMainVfx(CardDrawVfx(drawList, isSkipShuffle, isOpenDrawSkill));
        // isSkipShuffle and isOpenDrawSkill affect only the local animation; the manager call
        // never receives them.
        return vfxPlayer;
    }
    //==================================================
    /// <summary>
    /// トークンドロー演出
    /// </summary>
    /// <param name="ownerCard">発生源カード</param>
    /// <param name="cardInfoList">創造カード情報リスト</param>
    /// <param name="targets">ターゲットリスト</param>
    /// <param name="isOpen">カード創造が公開領域か</param>
    /// <param name="isReserved">カード創造が保留領域か</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <returns>ドロー演出</returns>
    //==================================================
    public VfxWithLoading TokenDrawCard(BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        List<BattleCardBase> targets, bool isOpen, bool isReserved, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        // Token creation, including the open and reserved area choices, is handled entirely by the
        // manager.
        return _replayBattleMgr.TokenDrawCard(this, ownerCard, cardInfoList, targets, isOpen, isReserved, effectInfo);
    }

    //==================================================
    /// <summary>
    /// 保留領域へのカード創造
    /// </summary>
    /// <param name="ownerCard">発生源カード</param>
    /// <param name="cardInfoList">創造カード情報リスト</param>
    /// <returns>ドロー演出</returns>
    //==================================================
    public VfxWithLoading CreateReservedCard(BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        // Reserved-area creation takes no target list, unlike TokenDrawCard.
        return _replayBattleMgr.CreateReservedCard(this, ownerCard, cardInfoList);
    }
    #endregion

    #region プレイ
    //==================================================
    /// <summary>
    /// カードプレイ演出
    /// </summary>
    /// <param name="playCard">プレイされたカード</param>
    /// <param name="cost">コスト</param>
    /// <param name="transformCardId">変身先カードID</param>
    /// <param name="transformType">変身種別</param>
    /// <param name="cardInfo">カード情報(ピック用)</param>
    /// <returns>プレイ演出</returns>
    //==================================================
    public VfxBase PlayCard(BattleCardBase playCard, int cost, int transformCardId, BattleCardBase.TransformType transformType, NetworkBattleReceiver.CardInfo cardInfo)
    {
        // Builds the play in order: hand removal, queue move, optional transform, then PP and pick
        // in parallel, in-play setup and a layer change. Field or cemetery moves happen
        // immediately.
        var vfxPlayer = SequentialVfxPlayer.Create();

        // カードビューが切り替わる前に再生終了時にさせないようにする
        playCard.BattleCardView.HideHandCardInfo();
        // The view is captured before playCard may be reassigned by the transform branch, so the
        // removal lambda removes the original card's view and not the transformed card's.
        var cardView = playCard.BattleCardView;
        vfxPlayer.Register(
            InstantVfx.Create(
                () => BattleView.HandView.RemoveCardFromView(cardView, 0.3f)
                )
            );

        // カードビューが移動した時点でデッキ枚数ずれるので更新
        playCard.BattleCardView.UpdateParameterView(
                playCard.Atk, playCard.Life, cost,
                playCard.BaseParameter.CardName, playCard.IsInplay, false, true);
        // プレイキューへのカードビュー移動演出
        vfxPlayer.Register(BattleView.PlayQueueView.AddCardToViewVfx(playCard.BattleCardView, playCard.IsSpell));

        // 変身カードの生成
        if (transformCardId != -1)
        {
            // The original card is kept so it can be found in the hand and recorded as the
            // transform source.
            var transformBeforeCard = playCard;
            var transformCreateVfx = SequentialVfxPlayer.Create();

            // Only these two transform types put the creation vfx into the play sequence; every
            // other type plays it immediately, outside the sequence.
            bool isAccelerateOrCrystallize = transformType == BattleCardBase.TransformType.Accelerate ||
                transformType == BattleCardBase.TransformType.Crystallize;

            // From here on playCard is the new card, so PP use, field or cemetery moves, the log
            // and the pick all act on the transformed card.
            playCard = _replayBattleMgr.CreateTransformCard(this, playCard, transformCardId,
                transformCreateVfx, isAccelerateOrCrystallize);

            // For Choice, TransformInfo stores a separate card built from cardInfo.Id instead of
            // the card before the transform, so cardInfo must not be null on this path.
            if (transformType == BattleCardBase.TransformType.Choice)
            {
                // カード情報生成
                CardParameter transformCardParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardInfo.Id);
                var transformedCard = _replayBattleMgr.CreateBattleCard(cardInfo.Id, IsPlayer, null, transformCardParameter, this, cardInfo.Index);
                playCard.TransformInfo = new BattleCardBase.TransformInformation(transformType, transformedCard);
            }
            else
            {
                // All other types record the card before the transform as the source.
                playCard.TransformInfo = new BattleCardBase.TransformInformation(transformType, transformBeforeCard);
            }


            // カード生成演出の個別タイミング制御
            if (isAccelerateOrCrystallize)
            {
                // Queued in sequence, so the creation plays after the queue move registered above.
                vfxPlayer.Register(transformCreateVfx);
            }
            else
            {
                // Handed to the manager's immediate queue, so it does not wait for this sequence.
                _replayBattleMgr.VfxMgr.RegisterImmediateVfx(transformCreateVfx);
            }
           
            // 変身前のカードを削除して手札を置換する
            HandCardList.Insert(HandCardList.IndexOf(transformBeforeCard), playCard);
            HandCardList.Remove(transformBeforeCard);
            vfxPlayer.Register(
                _replayBattleMgr.SetupTransformCard(playCard, transformBeforeCard, isAccelerateOrCrystallize, true));
        }


        // PP is spent when the method runs; the returned vfx only shows it, and it plays alongside
        // the pick below.
        VfxBase usePpVfx = UsePp(cost);
        // Units and field cards leave the hand for the field now, and spells go to the cemetery at
        // the end. Any other card type is not moved by this method.
        if (playCard is UnitBattleCard || playCard is FieldBattleCard)
        {
            // 手札からフィールドへ移動
            _replayBattleMgr.HandCardToField(this, playCard);
        }

        if (playCard is UnitBattleCard)
        {
            // Only units get their template reset after the field move.
            playCard.BattleCardView.ResetTemplate();
        }

        // The log entry uses the final card, which is the transformed one if a transform happened.
        BattleLogManager.GetInstance().AddLogDestFollower(BattleLogWindow.BattleLogType.PlayCardLog, playCard);

        // ピック演出の生成
        VfxBase pickVfx = _replayBattleMgr.CreatePick(playCard, cardInfo);

        // The PP and pick vfx play at the same time, after every earlier step in the sequence.
        vfxPlayer.Register(ParallelVfxPlayer.Create(new VfxBase[]
        {
            usePpVfx,
            pickVfx
        }));

        // 拡大ビューカードの切り替え
        vfxPlayer.Register(playCard.SetUpInplay());

        // The lambda captures the variable playCard, so when it runs it sees the transformed card
        // if one was created.
        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            MotionUtils.SetLayerAll(playCard.BattleCardView.CardTemplate.CardNormalTemp.gameObject, 10);
        }));

        // The spell is moved now, before any registered vfx has played, so game state is already
        // ahead of the view while the play animates.
        if (playCard is SpellBattleCard)
        {
            // Spells are the only card type that leaves the hand for the cemetery here.
            _replayBattleMgr.HandCardToCemetery(this, playCard);
        }
        return vfxPlayer;
    }

    //==================================================
    /// <summary>
    /// ブレイブカードの選択プレイ演出
    /// </summary>
    /// <param name="cost">コスト</param>
    /// <param name="cardId">カードID</param>
    /// <param name="cardInfo">カード情報(ピック用)</param>
    /// <returns>プレイ演出</returns>
    //==================================================
    public VfxBase PlayChoiceBraveCard(int cost, int cardId, NetworkBattleReceiver.CardInfo cardInfo)
    {
        // Unlike PlayCard, this method uses no hand card: the manager builds the brave card from
        // Class and cardId.
        var vfxPlayer = SequentialVfxPlayer.Create();

        // The played card is obtained from the manager and never comes from HandCardList.
        BattleCardBase playCard = _replayBattleMgr.ReplaceChoiceBraveCard(Class, cardId, null);

        // Set at once, not in a vfx; TurnStart clears it.
        IsAlreadyChoiceBraveInThisTurn = true;

        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            // The select effect appears at the enemy's choice brave button, the SE plays, and the
            // button's pulse and sprite refresh, all when this step plays.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SELECT_3, BattleManagerBase.GetIns().BattleUIContainer.EnemyChoiceBraveBtn.position);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3);
            BattleView.UpdateChoiceBraveButtonPulsateEffectAndSprite();
        }));

        // プレイキューへのカードビュー移動演出
        vfxPlayer.Register(BattleView.PlayQueueView.AddCardToViewVfx(playCard.BattleCardView, false, false, true));

        // The cost is paid in BP rather than PP, and the card's variable-cost flag is passed
        // along.
        VfxBase usePpVfx = UseBp(cost, playCard.BaseParameter.IsVariableCost);

        // ピック演出の生成
        VfxBase pickVfx = _replayBattleMgr.CreatePick(playCard, cardInfo);

        // Unlike PlayCard, the BP and pick vfx play one after the other, not in parallel.
        vfxPlayer.Register(usePpVfx);
        vfxPlayer.Register(pickVfx);
        // The same layer change as in PlayCard, applied to the brave card's normal template.
        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            MotionUtils.SetLayerAll(playCard.BattleCardView.CardTemplate.CardNormalTemp.gameObject, 10);
        }));

        // Recorded as played now, before any vfx runs.
        ChoiceBraveCardList.Add(playCard);

        // Hand costs are refreshed last, after the card is in ChoiceBraveCardList, so the refresh
        // sees the new list.
        vfxPlayer.Register(UpdateHandCardsCost());

        // The caller plays this sequence; none of the registered steps have run yet.
        return vfxPlayer;
    }
    #endregion

    #region 特殊トークン
    //==================================================
    /// <summary>
    /// 特殊トークン召喚
    /// </summary>
    /// <param name="ownerCard">発生源カード　ターゲットのみ</param>
    /// <param name="cardInfoList">召喚カード情報リスト</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <param name="isOwnerEffect">ステータス種別が本体スキル由来か</param>
    /// <param name="isIgnoreVoice">被召喚モーションで声を出さないか</param>
    /// <param name="isRandomVoice">被召喚モーションでランダムに声を出すか</param>
    /// <param name="isEvoVoice">被召喚モーションで進化を使用しているか</param>
    //==================================================
    public VfxWithLoading SummonToken(BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        NetworkBattleReceiver.EffectInfo effectInfo, bool isOwnerEffect, bool isIgnoreVoice, bool isRandomVoice, bool isEvoVoice)
    {
        // The voice flags only affect the summoned cards' motions; the summon itself is resolved
        // by the manager.
        return _replayBattleMgr.SummonToken(this, ownerCard, cardInfoList, effectInfo, isOwnerEffect, isIgnoreVoice, isRandomVoice, isEvoVoice);
    }

    //==================================================
    /// <summary>
    /// トークンのカードIDだけを変えて特殊トークン召喚する場合の専用メソッド
    /// </summary>
    /// <param name="ownerCard">発生源カード</param>
    /// <param name="targets">ターゲットリスト</param>
    /// <param name="isDeckSelf">デッキ指定のみ_自分を指定するか</param>
    /// <param name="isBurialRite">王家召喚か</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <param name="isIgnoreVoice">被召喚モーションで声を出さないか</param>
    /// <param name="cardInfoList">召喚カード情報リスト</param>
    //==================================================
    public VfxWithLoading SummonCard(BattleCardBase ownerCard, List<BattleCardBase> targets, bool isDeckSelf, bool isBurialRite,
        NetworkBattleReceiver.EffectInfo effectInfo, bool isIgnoreVoice, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        // The list and flags go straight through; the burial rite and deck-self choices are
        // handled by the manager.
        return _replayBattleMgr.SummonCard(this, ownerCard, targets, isDeckSelf, isBurialRite, effectInfo, isIgnoreVoice, cardInfoList);
    }
    #endregion

    #region 攻撃
    //==================================================
    /// <summary>
    /// 攻撃開始の演出
    /// </summary>
    /// <param name="attackCard">アタッカー</param>
    /// <param name="targetCard">ターゲット</param>
    /// <returns>攻撃開始の演出</returns>
    //==================================================
    public VfxBase AttackStart(BattleCardBase attackCard, BattleCardBase targetCard)
    {
        // Only the start of the attack is shown here; damage and deaths come with Attack.
        return _replayBattleMgr.AttackStart(this, attackCard, targetCard);
    }

    //==================================================
    /// <summary>
    /// 攻撃
    /// </summary>
    /// <param name="attackCard">アタッカー</param>
    /// <param name="targetCard">ターゲット</param>
    /// <param name="attackCardInfo">攻撃するカードの情報</param>
    /// <param name="isAttackerDead">アタッカーが死亡するか</param>
    /// <param name="isTargetDead">ターゲットが死亡するか</param>
    /// <returns>攻撃演出</returns>
    //==================================================
    public VfxBase Attack(BattleCardBase attackCard, BattleCardBase targetCard,
        int dealDamage, int receiveDamage, List<BattleCardBase> destroyList, List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<BattleCardBase> banishList, int drain, NetworkBattleReceiver.CardInfo attackCardInfo,
        List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList,
        bool isAttackerDead, bool isTargetDead)
    {
        // Damage, drain, destroy and banish lists and both death flags come from the record, so
        // nothing is recalculated here.
        return _replayBattleMgr.Attack(this, attackCard, targetCard,
            dealDamage, receiveDamage, destroyList, destroyTypeList, banishList, drain,
            attackCardInfo, sideLogSkillInfoList, isAttackerDead, isTargetDead);
    }
    #endregion

    #region 進化
    //==================================================
    /// <summary>
    /// 進化の演出
    /// </summary>
    /// <param name="card">進化したカード</param>
    /// <param name="isConsumeEp">EPを消費して行った進化か</param>
    /// <param name="choiceEvolutionId">指定進化判定用ID</param>
    /// <param name="cardInfo">カード情報</param>
    /// <returns>進化演出</returns>
    //==================================================
    public VfxBase Evolve(BattleCardBase card, bool isConsumeEp, int choiceEvolutionId, NetworkBattleReceiver.CardInfo cardInfo)
    {
        // Evolution order: optional choice evolve, EP and count bookkeeping, skill stop,
        // Evolution, evolve vfx, then recorded skill effects, restart and attack state.
        var vfxPlayer = SequentialVfxPlayer.Create();

        // Integer division keeps the leading digits. For example, 910123456 / 1000000 is 910 and
        // takes this branch, while 100123456 gives 100 and skips it, as does -1, which gives 0.
        if (choiceEvolutionId / 1000000 == 910)
        {
            vfxPlayer.Register(_replayBattleMgr.ChoiceEvolve(card, choiceEvolutionId));
        }

        // Only EP-consuming evolutions call GainCurrentEpCount, always with 1; free evolutions
        // skip it.
        if (isConsumeEp)
        {
            GainCurrentEpCount(1);
        }
        // 連続進化数の更新
        _cumulativeEvolutionCount++;

        // 進化前にスキル停止
        vfxPlayer.Register(card.SkillApplyInformation.AllSkillEffectStop());

        (card as UnitBattleCard).Evolution();

        // Set for every evolution, whether or not EP was consumed.
        IsEpEvolveThisTurn = true;

        // The inverted flag tells the vfx that this was a free evolution.
        vfxPlayer.Register(new EvolveVfx(card, _replayBattleMgr.BattleResourceMgr, !isConsumeEp));

        // Skill effects are stopped before Evolution and restarted after being set from the
        // recorded effect list and induction number, so cardInfo must not be null.
        vfxPlayer.Register(card.SkillApplyInformation.UpdateAllSkillEffectInReplay(cardInfo.InplaySkillEffectList, cardInfo.InductionNumber));
        vfxPlayer.Register(card.SkillApplyInformation.AllSkillEffectRestart());

        // Attack state is copied from the record rather than derived, and the frame effect is
        // refreshed only when the step below plays.
        card.AttackableOnReplay = cardInfo.Attackable;
        card.IsCantAttackClassOnReplay = cardInfo.IsCantAttackClass;

        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            // Runs when the vfx plays, after the recorded attack state above has already been set.
            card.BattleCardView._inPlayFrameEffect.UpdateCanAttackEffect();
        }));

        return vfxPlayer;
    }
    #endregion

    #region 合体
    //==================================================
    /// <summary>
    /// 合体の演出
    /// </summary>
    /// <param name="actCard">合体先のカード</param>
    /// <param name="ingredientCards">合体したカード</param>
    /// <returns>合体演出</returns>
    //==================================================
    public VfxBase CompleteFusion(BattleCardBase actCard, List<BattleCardBase> ingredientCards,
        NetworkBattleReceiver.CardInfo cardInfo, bool isFusionMetamorphose, int fusionMetamorphoseCardId,
        List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        // Both the normal fusion and the metamorphose variant are resolved by the manager.
        return _replayBattleMgr.Fusion(actCard, ingredientCards, this, cardInfo, isFusionMetamorphose, fusionMetamorphoseCardId, sideLogSkillInfoList);
    }
    #endregion

    #region デッキ編集
    //==================================================
    /// <summary>
    /// デッキ編集の演出
    /// </summary>
    /// <param name="card">所持者</param>
    /// <param name="cardInfoList">セットカードリスト</param>
    /// <param name="isChange">交換か</param>
    /// <param name="isOpen">公開設置か</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <returns></returns>
    //==================================================
    public VfxBase UpdateDeck(BattleCardBase card, List<NetworkBattleReceiver.CardInfo> cardInfoList, bool isChange, bool isOpen, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        // Both exchange and open placement are decided by the flags passed to the manager.
        return _replayBattleMgr.UpdateDeck(this, card, cardInfoList, isChange, isOpen, effectInfo);
    }
    #endregion

    #region 搭乗
    //==================================================
    /// <summary>
    /// 搭乗の演出
    /// </summary>
    /// <param name="ownerCard">搭乗を発生させたカード</param>
    /// <param name="cardInfoList">搭乗するカード</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <returns></returns>
    //==================================================
    public VfxBase Getoff(BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        // Only the manager handles this effect; no vfx is built here.
        return _replayBattleMgr.Getoff(this, ownerCard, cardInfoList, effectInfo);
    }
    #endregion

    #region 合流
    /// <summary>
    /// 合流の演出
    /// </summary>
    /// <param name="card">実行カード</param>
    /// <param name="targetCards">ターゲット</param>
    /// <param name="uniteCardId">合流先カードID</param>
    /// <param name="uniteCardIndex">カードインデックス</param>
    /// <param name="effectInfo">エフェクト情報</param>
    /// <returns></returns>
    public VfxBase Unite(BattleCardBase card, List<BattleCardBase> targetCards, int uniteCardId, int uniteCardIndex, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        // The target card id and index come from the record and go to the manager unchanged.
        return _replayBattleMgr.Unite(this, card, targetCards, uniteCardId, uniteCardIndex, effectInfo);
    }
    #endregion

    #region カード公開

    /// <summary>
    /// カードを公開する行為の演出
    /// </summary>
    /// <param name="card">公開するカード</param>
    /// <param name="cost">コスト</param>
    /// <param name="isLastDrawOpenCard">最後の公開カードか</param>
    /// <returns></returns>
    public VfxBase OpenCard(BattleCardBase card, int cost, bool isLastDrawOpenCard)
    {
        // Shows a hand card being revealed: stats are refreshed, the open and end-draw vfx play,
        // and the hand shuffles after the last card of a batch.
        var vfxPlayer = SequentialVfxPlayer.Create();

        // The cost list is computed now, outside the lambda, so it reflects the cost passed in at
        // call time.
        var costList = card.BattleCardView.GetUseCostList(cost, true);

        // Atk and Life are ints copied at call time, so the step below shows these values even if
        // the card changes before the vfx plays.
        var atk = card.Atk;
        var life = card.Life;

        vfxPlayer.Register(
            InstantVfx.Create(
                () =>
                {
                    card.BattleCardView.UpdateCost(costList, false, false, true);
                    card.BattleCardView.UpdateOffence(atk);
                    card.BattleCardView.UpdateLife(life);

                }
                )
            );


        // The card is revealed from the hand, with the legend flag passed to the vfx.
        vfxPlayer.Register(new OpenCardFromHandVfx(card.BattleCardView, card.IsLegend));

        // The end-draw vfx receives a one-card list holding only the revealed card.
        vfxPlayer.Register(new PlayerEndDrawVfx(new List<BattleCardBase>() { card }));

        // Only the last card of a batch shuffles the hand, so several opens in a row reshuffle
        // once.
        if (isLastDrawOpenCard)
        {
            vfxPlayer.Register(BattleView.HandView.ShuffleHand());
        }

        // Nothing here moves the card; only its view and the hand order change.
        return vfxPlayer;
    }
    #endregion

    #region 表情・フューチャーパーク
    //==================================================
    /// <summary>
    /// 表情演出
    /// </summary>
    /// <param name="emotionType">表情種別</param>
    /// <returns>表情演出</returns>
    //==================================================
    public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType)
    {
        // The emotion is played with a fixed 1.5f argument, whatever the emotion type.
        return Emotion.PlayEmotion(emotionType, 1.5f);
    }
    #endregion
}
