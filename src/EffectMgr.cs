/*
 * Pools and drives 2D particle effects. InitTouchEffect builds the shared effect container and a
 * first pool from a JSON table. InitCommonEffect then adds more pooled instances from other
 * tables, loading prefabs, then the materials and 3D assets their child objects name, through
 * chained asynchronous asset-group loads that end in ready flags and a callback. The Start, Stop,
 * Fade and Buff methods each act on the first pooled Effect of a given type whose on-state fits,
 * and Update returns finished effects to the pool. Static caches turn JSON strings into enum
 * values, and static coroutines load, instantiate and shade standalone effects that stay outside
 * the pool.
 */
using Cute;
using CriWare;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// エフェクトマネージャ.
/// </summary>
public partial class EffectMgr
{
    /// <summary>
    /// エフェクト種類.
    /// サウンドの種類に合わせる必要がある.
    /// </summary>
    public enum EffectType
    {
        /** <summary>なし.</summary> */
        NONE,

        /** <summary>入力：タッチ 1.</summary> */
        CMN_INPUT_TOUCH_1,

        /** <summary>入力：タッチ 2.</summary> */
        CMN_INPUT_TOUCH_2,

        /** <summary>入力：ドラッグ 1.</summary> */
        CMN_INPUT_DRAG_1,

        /** <summary>カード移動 1.</summary> */
        CMN_CARD_MOVE_1,

        /** <summary>カード移動 2.</summary> */
        CMN_CARD_MOVE_2,

        /** <summary>カードドロー 2.</summary> */
        CMN_CARD_DRAW_2,

        /** <summary>カードドロー 4.</summary> */
        CMN_CARD_DRAW_4,

        /** <summary>カード戻り 1.</summary> */
        CMN_CARD_RETURN_1,

        /** <summary>カードセット 1.</summary> */
        CMN_CARD_SET_1,

        /** <summary>カードセット 2.</summary> */
        CMN_CARD_SET_2,

        /** <summary>カードセット 3.</summary> */
        CMN_CARD_SET_3,

        /** <summary>カードセット 4.</summary> */
        CMN_CARD_SET_4,

        /** <summary>カード加速 1.</summary> */
        CMN_CARD_ACCELERATE_1,

        /** <summary>カードクリスタル化 1.</summary> */
        CMN_CARD_CRYSTALLIZE_1,

        /** <summary>カードレア 1.</summary> */
        CMN_CARD_RARE_1,

        /** <summary>カードアタック 1.</summary> */
        CMN_CARD_ATTACK_1,

        /** <summary>カード着弾 1.</summary> */
        CMN_CARD_LANDING_1,

        /** <summary>カードターゲット 1.</summary> */
        CMN_CARD_TARGET_1,

        /** <summary>カードターゲット 2.</summary> */
        CMN_CARD_TARGET_2,

        /** <summary>カードターゲット 3.</summary> */
        CMN_CARD_TARGET_3,

        /** <summary>カードターゲット 4.</summary> */
        CMN_CARD_TARGET_4,

        /** <summary>カード選択 3.</summary> */
        CMN_CARD_SELECT_3,

        /** <summary>カードダメージ 1.</summary> */
        CMN_CARD_DAMAGE_1,

        /** <summary>カードダメージ 3.</summary> */
        CMN_CARD_DAMAGE_3,

        /** <summary>カード進化 4.</summary> */
        CMN_CARD_EVO_4,

        /** <summary>クラス出現 1.</summary> */
        CMN_CLASS_APPEAR_1,

        /** <summary>クラス退出 1.</summary> */
        CMN_CLASS_DESTROY_1,

        /** <summary>クラスデッキアウト 1.</summary> */
        CMN_CLASS_DECKOUT_1,

        /** <summary>UIコスト 1.</summary> */
        CMN_UI_COST_1,

        /** <summary>UIコスト 2.</summary> */
        CMN_UI_COST_2,

        /** <summary>UIコスト 3.</summary> */
        CMN_UI_COST_3,

        /** <summary>UIコスト 4.</summary> */
        CMN_UI_COST_4,

        /** <summary>UI魔力 2.</summary> */
        CMN_UI_EP_2,

        /** <summary>UI魔力 3.</summary> */
        CMN_UI_EP_3,

        /** <summary>UI魔力 4.</summary> */
        CMN_UI_EP_4,

        /** <summary>UI魔力 5.</summary> */
        CMN_UI_EP_5,

        /** <summary>UI魔力 6.</summary> */
        CMN_UI_EP_6,

        /** <summary>UIターン 1.</summary> */
        CMN_UI_TURN_1,

        /** <summary>UIターン 4.</summary> */
        CMN_UI_TURN_4,

        /** <summary>UIターン 5.</summary> */
        CMN_UI_TURN_5,

        /** <summary>UIターン 6.</summary> */
        CMN_UI_TURN_6,

        /** <summary>UI「YOUR TURN」 3.</summary> */
        CMN_UI_YOURTURN_3,

        /** <summary>UIターゲット 3.</summary> */
        CMN_UI_TARGET_3,

        /** <summary>スタート「VS」 1.</summary> */
        CMN_START_VS_1,

        /** <summary>スタートVS 2.</summary> */
        CMN_START_VS_ST2,
                
        /** <summary>スタートカード 1.</summary> */
        CMN_START_CARD_1,

        /** <summary>フレームボタン 1.</summary> */
        CMN_FRAME_BTN_1,

        /** <summary>フレームボタン 2.</summary> */
        CMN_FRAME_BTN_2,

        /** <summary>UIヒーロースキル 1.</summary> */
        CMN_UI_HEROSKILL_1,

        /** <summary>UIヒーロースキル 2.</summary> */
        CMN_UI_HEROSKILL_2,

        /** <summary>リザルトタイトル 1.</summary> */
        CMN_RESULT_TITLE_1,

        /** <summary>リザルトタイトル 2.</summary> */
        CMN_RESULT_TITLE_2,

        /** <summary>リザルトタイトル 3.</summary> */
        CMN_RESULT_TITLE_3,
                
        /** <summary>リザルトLvUP 1.</summary> */
        CMN_RESULT_LVUP_1,

        /** <summary>リザルトランクアップ 1.</summary> */
        CMN_RESULT_RANKUP_1,

        /** <summary>リザルトランクダウン 1.</summary> */
        CMN_RESULT_RANKDOWN_1,

        /** <summary>リザルトティアアップ 1.</summary> */
        CMN_RESULT_TIERUP_1,

        /** <summary>リザルトマッチ 1.</summary> */
        CMN_RESULT_MATCH_1,

        /** <summary>リザルト失敗 1.</summary> */
        CMN_RESULT_FAILED_1,

        /** <summary>リザルトオーブ 1.</summary> */
        CMN_RESULT_ORB_1,

        /** <summary>リザルトオーブ 2.</summary> */
        CMN_RESULT_ORB_2,

        /** <summary>リザルトゲージ 1.</summary> */
        CMN_RESULT_GAUGE_1,

        /** <summary>リザルトゲージ 2.</summary> */
        CMN_RESULT_GAUGE_2,

        /** <summary>リザルト背景 1.</summary> */
        CMN_RESULT_BACK_1,

        /** <summary>リザルト背景 2.</summary> */
        CMN_RESULT_BACK_2,

        /** <summary>リザルト背景 3.</summary> */
        CMN_RESULT_BACK_3,

        /** <summary>FS 出現 1.</summary> */
        CMN_FIELD_SET_1,

        /** <summary>FS 出現 2.</summary> */
        CMN_FIELD_SET_2,

        /** <summary>FS 出現 3.</summary> */
        CMN_FIELD_SET_3,

        /** <summary>FS 出現 4.</summary> */
        CMN_FIELD_SET_4,

        /** <summary>FS 出現 5.</summary> */
        CMN_FIELD_SET_5,

        /** <summary>FS 出現 6.</summary> */
        CMN_FIELD_SET_6,

        /** <summary>FS 出現 7.</summary> */
        CMN_FIELD_SET_7,

        /** <summary>FS 出現 8.</summary> */
        CMN_FIELD_SET_8,

        /** <summary>FS 出現 9.</summary> */
        CMN_FIELD_SET_9,

        /** <summary>FS 出現 10.</summary> */
        CMN_FIELD_SET_10,

        /** <summary>FS 出現  20.</summary> */
        CMN_FIELD_SET_20,

        /** <summary>FS 出現  21.</summary> */
        CMN_FIELD_SET_21,

        /** <summary>FS 出現  22.</summary> */
        CMN_FIELD_SET_22,

        /** <summary>FS 出現  23.</summary> */
        CMN_FIELD_SET_23,

        /** <summary>FS 出現  30.</summary> */
        CMN_FIELD_SET_30,

        /** <summary>FS 出現  31.</summary> */
        CMN_FIELD_SET_31,

        /** <summary>FS 出現  32.</summary> */
        CMN_FIELD_SET_32,

        /** <summary>FS 出現  33.</summary> */
        CMN_FIELD_SET_33,

        /** <summary>FS 出現  34.</summary> */
        CMN_FIELD_SET_34,

        /** <summary>FS 出現  41.</summary> */
        CMN_FIELD_SET_41,

        /** <summary>FS 出現  42.</summary> */
        CMN_FIELD_SET_42,

        /** <summary>FS 出現  43.</summary> */
        CMN_FIELD_SET_43,

        /** <summary>FS 出現  51.</summary> */
        CMN_FIELD_SET_51,

        /** <summary>FS 出現  52.</summary> */
        CMN_FIELD_SET_52,

        /** <summary>FS 出現  61.</summary> */
        CMN_FIELD_SET_61,

        /** <summary>FS 出現  62.</summary> */
        CMN_FIELD_SET_62,

        /** <summary>FS 出現  71.</summary> */
        CMN_FIELD_SET_71,

        /** <summary>FS 出現  72.</summary> */
        CMN_FIELD_SET_72,

        /** <summary>FS 出現  74.</summary> */
        CMN_FIELD_SET_74,

        /** <summary>FS 出現  76.</summary> */
        CMN_FIELD_SET_76,

        /** <summary>FS 出現 1001.</summary> */
        CMN_FIELD_SET_1001,

        /** <summary>FS 出現 1002.</summary> */
        CMN_FIELD_SET_1002,

        /** <summary>FS 出現 1003.</summary> */
        CMN_FIELD_SET_1003,

        /** <summary>FS 出現 1004.</summary> */
        CMN_FIELD_SET_1004,

        /** <summary>FS 出現 1005.</summary> */
        CMN_FIELD_SET_1005,

        /** <summary>FS 出現 1006.</summary> */
        CMN_FIELD_SET_1006,

        /** <summary>FS 出現 1007.</summary> */
        CMN_FIELD_SET_1007,

        /** <summary>FS 出現 1008.</summary> */
        CMN_FIELD_SET_1008,

        /** <summary>FS 出現 1009.</summary> */
        CMN_FIELD_SET_1009,

        /** <summary>FS 出現 1010.</summary> */
        CMN_FIELD_SET_1010,

        /** <summary>FS 出現 1011.</summary> */
        CMN_FIELD_SET_1011,

        /** <summary>FS 出現 1012.</summary> */
        CMN_FIELD_SET_1012,

        /** <summary>FT 1-1.</summary> */
        CMN_FIELD_TAP_1_1,

        /** <summary>FT 1-2.</summary> */
        CMN_FIELD_TAP_1_2,

        /** <summary>FT 2-1.</summary> */
        CMN_FIELD_TAP_2_1,

        /** <summary>FT 3-1.</summary> */
        CMN_FIELD_TAP_3_1,

        /** <summary>FT 3-2.</summary> */
        CMN_FIELD_TAP_3_2,

        /** <summary>FT 4-1.</summary> */
        CMN_FIELD_TAP_4_1,

        /** <summary>FT 4-2.</summary> */
        CMN_FIELD_TAP_4_2,

        /** <summary>FT 5-1.</summary> */
        CMN_FIELD_TAP_5_1,

        /** <summary>FT 6-1.</summary> */
        CMN_FIELD_TAP_6_1,

        /** <summary>FT 6-2.</summary> */
        CMN_FIELD_TAP_6_2,

        /** <summary>FT 7-1.</summary> */
        CMN_FIELD_TAP_7_1,

        /** <summary>FT 8-1.</summary> */
        CMN_FIELD_TAP_8_1,

        /** <summary>FT 9-1.</summary> */
        CMN_FIELD_TAP_9_1,

        /** <summary>FT 10-1.</summary> */
        CMN_FIELD_TAP_10_1,

        /** <summary>FT 10-2.</summary> */
        CMN_FIELD_TAP_10_2,

        /** <summary>FT 20-1.</summary> */
        CMN_FIELD_TAP_20_1,

        /** <summary>FT 20-2.</summary> */
        CMN_FIELD_TAP_20_2,

        /** <summary>FT 21-1.</summary> */
        CMN_FIELD_TAP_21_1,

        /** <summary>FT 21-2.</summary> */
        CMN_FIELD_TAP_21_2,

        /** <summary>FT 22-1.</summary> */
        CMN_FIELD_TAP_22_1,

        /** <summary>FT 23-1.</summary> */
        CMN_FIELD_TAP_23_1,

        /** <summary>FT 23-2.</summary> */
        CMN_FIELD_TAP_23_2,

        /** <summary>FT 30-1.</summary> */
        CMN_FIELD_TAP_30_1,

        /** <summary>FT 31-1.</summary> */
        CMN_FIELD_TAP_31_1,

        /** <summary>FT 31-2.</summary> */
        CMN_FIELD_TAP_31_2,

        /** <summary>FT 32-1.</summary> */
        CMN_FIELD_TAP_32_1,

        /** <summary>FT 33-1.</summary> */
        CMN_FIELD_TAP_33_1,

        /** <summary>FT 33-2.</summary> */
        CMN_FIELD_TAP_33_2,

        /** <summary>FT 34-1.</summary> */
        CMN_FIELD_TAP_34_1,

        /** <summary>FT 41-1.</summary> */
        CMN_FIELD_TAP_41_1,

        /** <summary>FT 42-1.</summary> */
        CMN_FIELD_TAP_42_1,

        /** <summary>FT 43-1.</summary> */
        CMN_FIELD_TAP_43_1,

        /** <summary>FT 51-1.</summary> */
        CMN_FIELD_TAP_51_1,

        /** <summary>FT 52-1.</summary> */
        CMN_FIELD_TAP_52_1,

        /** <summary>FT 61-1.</summary> */
        CMN_FIELD_TAP_61_1,

        /** <summary>FT 61-2.</summary> */
        CMN_FIELD_TAP_61_2,

        /** <summary>FT 62-1.</summary> */
        CMN_FIELD_TAP_62_1,

        /** <summary>FT 71-1.</summary> */
        CMN_FIELD_TAP_71_1,

        /** <summary>FT 72-1.</summary> */
        CMN_FIELD_TAP_72_1,

        /** <summary>FT 74-1.</summary> */
        CMN_FIELD_TAP_74_1,

        /** <summary>FT 76-1.</summary> */
        CMN_FIELD_TAP_76_1,

        /** <summary>FT 1001-1.</summary> */
        CMN_FIELD_TAP_1001_1,

        /** <summary>FT 1002-1.</summary> */
        CMN_FIELD_TAP_1002_1,

        /** <summary>FT 1003-1.</summary> */
        CMN_FIELD_TAP_1003_1,

        /** <summary>FT 1004-1.</summary> */
        CMN_FIELD_TAP_1004_1,

        /** <summary>FT 1005-1.</summary> */
        CMN_FIELD_TAP_1005_1,

        /** <summary>FT 1006-1.</summary> */
        CMN_FIELD_TAP_1006_1,

        /** <summary>FT 1007-1.</summary> */
        CMN_FIELD_TAP_1007_1,

        /** <summary>FT 1007-2.</summary> */
        CMN_FIELD_TAP_1007_2,

        /** <summary>FT 1008-1.</summary> */
        CMN_FIELD_TAP_1008_1,

        /** <summary>FT 1009-1.</summary> */
        CMN_FIELD_TAP_1009_1,

        /** <summary>FT 1010-1.</summary> */
        CMN_FIELD_TAP_1010_1,

        /** <summary>FT 1011-1.</summary> */
        CMN_FIELD_TAP_1011_1,

        /** <summary>FT 1012-1.</summary> */
        CMN_FIELD_TAP_1012_1,

        /** <summary>マイページ進化 1.</summary> */
        CMN_MYPAGE_EVO_1,

        /** <summary>ガチャカーソル 1.</summary> */
        CMN_GACHA_CURSOR_1,

        /** <summary>ガチャ開封 2.</summary> */
        CMN_GACHA_OPEN_2,

        /** <summary>ガチャ開封 3.</summary> */
        CMN_GACHA_OPEN_3,

        /** <summary>ガチャ開封 4.</summary> */
        CMN_GACHA_OPEN_4,

        /** <summary>チュートリアルドラッグ 1.</summary> */
        CMN_TUTORIAL_DRAG_1,

        /** <summary>チュートリアルドラッグ 2.</summary> */
        CMN_TUTORIAL_DRAG_2,

        /** <summary>チュートリアルタップ 1.</summary> */
        CMN_TUTORIAL_TAP_1,

        /** <summary>チュートリアルタップ 2.</summary> */
        CMN_TUTORIAL_TAP_2,

        /** <summary>チュートリアルナイス 1.</summary> */
        CMN_TUTORIAL_NICE_1,
                
        /** <summary>カード錬成 1.</summary> */
        CMN_CRAFT_CARD_1,

        /** <summary>カード錬成 2.</summary> */
        CMN_CRAFT_CARD_2,

        /** <summary>錬成アイコン 1.</summary> */
        CMN_CRAFT_ICON_1,

        /** <summary>錬成トラック 1.</summary> */
        CMN_CRAFT_TRACK_1,

        /** <summary>錬成スプラッシュ 1.</summary> */
        CMN_CRAFT_SPLASH_1,
                
        /** <summary>錬成スプラッシュ 2.</summary> */
        CMN_CRAFT_SPLASH_2,

        /** <summary>錬成スプラッシュ 3.</summary> */
        CMN_CRAFT_SPLASH_3,

        /** <summary>錬成スプラッシュ 4.</summary> */
        CMN_CRAFT_SPLASH_4,

        /** <summary>エンディングイントロ 1.</summary> */
        CMN_ENDING_IN_1,

        /** <summary>エンディングロゴ 1.</summary> */
        CMN_ENDING_LOGO_1,

        /** <summary>エンディングロゴ 2.</summary> */
        CMN_ENDING_LOGO_2,

        /** <summary>エンディングテキスト 1.</summary> */
        CMN_ENDING_TEXT_1,

        /** <summary>プロローグ　名前 1 .</summary> */
        CMN_PROLOGUE_NAME_1,

        /** <summary>アリーナ 「神秘」 1.</summary> */
        CMN_ARENA_ARCANE_1,

        /** <summary>アリーナ 「神秘」 2.</summary> */
        CMN_ARENA_ARCANE_2,

        /** <summary>アリーナ フレーム 1.</summary> */
        CMN_ARENA_FRAME_1,

        /** <summary>アリーナ フレーム 2.</summary> */
        CMN_ARENA_FRAME_2,

        /** <summary>アリーナ フレーム 3.</summary> */
        CMN_ARENA_FRAME_3,

        /** <summary>アリーナ クラス 1.</summary> */
        CMN_ARENA_CLASS_1,

        /** <summary>アリーナ クラス 2.</summary> */
        CMN_ARENA_CLASS_2,

        /** <summary>アリーナ 決定 1 .</summary> */
        CMN_ARENA_DECIDE_1,

        /** <summary>アリーナ 決定 2 .</summary> */
        CMN_ARENA_DECIDE_2,

        /** <summary>アリーナ 決定 3 .</summary> */
        CMN_ARENA_DECIDE_3,
                
        /** <summary>アリーナ デッキ 1 .</summary> */
        CMN_ARENA_DECK_1,

        /** <summary>マップ章 1 .</summary> */
        CMN_MAP_CHAPTER_1,

        /** <summary>マップ マップアイコン 1 .</summary> */
        CMN_MAP_MAPICON_CLEARED,

        /** <summary>マップ マップアイコン 2 .</summary> */
        CMN_MAP_MAPICON_NOTCLEARED,

        /** <summary>マップ プレイヤーアイコン .</summary> */
        CMN_MAP_PLAYERICON,

        /** <summary>エンブレム取得 1 .</summary> */
        CMN_EMBLEM_GET_1,
                
        /** <summary>フレーム選択 1 .</summary> */
        CMN_FRAME_CHOICE_1,
                
        /** <summary>フレーム選択 2 .</summary> */
        CMN_FRAME_CHOICE_2,

        /** <summary>フレーム選択 3 .</summary> */
        CMN_FRAME_CHOICE_3,

        /** <summary>フレーム合体 .</summary> */
        CMN_FRAME_FUSION,

        /** <summary>フレーム英雄スキル.</summary> */
        CMN_FRAME_HEROSKILL_1,


        /** <summary>ステータス 「プレイ」 .</summary> */
        STT_ACT_PLAY_1,

        /** <summary>ステータス 「ガード」 .</summary> */
        STT_ACT_GUARD_1,

        /** <summary>ステータス 「フラグ」 .</summary> */
        STT_ACT_FLAG_1,

        /** <summary>ステータス 「反射」 .</summary> */
        STT_ACT_REFLECTION_1,

        /** <summary>ステータス 「ガード継続」 .</summary> */
        STT_LOOP_GUARD_1,

        /** <summary>ステータス 「パワー上昇」 .</summary> */
        STT_LOOP_UP_1,

        /** <summary>ステータス 「パワー減少」 .</summary> */
        STT_LOOP_DOWN_1,

        /** <summary>ステータス 「潜伏」 .</summary> */
        STT_LOOP_SNEAK_1,

        /** <summary>ステータス 「ダメージ減算」 .</summary> */
        STT_LOOP_REDUCTION_1,

        /** <summary>ステータス 「プロテクション1」 .</summary> */
        STT_LOOP_PROTECTION_1,

        /** <summary>ステータス 「プロテクション2」 .</summary> */
        STT_LOOP_PROTECTION_2,

        /// <summary>
        /// These members have no summary, but like every EffectType member they are reached from
        /// JSON TYPE strings only by their exact name through ToStrType, so renaming one silently
        /// turns matching JSON rows into NONE.
        /// </summary>
        STT_LOOP_SKILL_INVINCIBLE_1,

        STT_LOOP_HOLD_4,

        STT_LOOP_BUFFER_1,

        STT_LOOP_SPELLCHARGE_1,

        STT_LOOP_UNATTACKED_1,

        STT_LOOP_UNSELECTED_1,

        STT_LOOP_HEAVENLYAEGIS_1,

        /** <summary>最大数.</summary> */
        MAX,
    }

    /// <summary>
    /// エンジン種類.
    /// </summary>
    public enum EngineType
    {
        /** <summary>なし.</summary> */
        NONE,

        /// <summary>
        /// SHURIKEN is pinned to 1, so FLATOUT is 2 and SOLID is 3; ToStrEngineType maps the same
        /// uppercase names, and any other string becomes NONE.
        /// </summary>
        SHURIKEN = 1,

        FLATOUT,

        SOLID,
    }

    /// <summary>
    /// 単体エフェクトの移動アルゴリズム.
    /// </summary>
    public enum MoveType
    {
        /** <summary>なし.</summary> */
        NONE = 0,

        /** <summary>なし参照渡し.</summary> */
        NONE_REF = 1,

        /** <summary>直線移動.</summary> */
        LINEAR = 2,

        /** <summary>直線移動参照渡し.</summary> */
        LINEAR_REF = 3,

        /** <summary>直線移動+Look.</summary> */
        LINEAR_LOOK = 4,

        /** <summary>直線移動+75%待機.</summary> */
        LINEAR_WAIT_75 = 5,

        /** <summary>直線移動+山札から.</summary> */
        LINEAR_FROM_DECK = 6,

        /** <summary>逆再生直線移動.</summary> */
        REVERSE = 7,

        /** <summary>逆再生直線移動+クラスID.</summary> */
        REVERSE_CLASS = 8,

        /** <summary>移動スキップ.</summary> */
        SKIP = 9,

        /** <summary>移動スキップ中央-50.</summary> */
        SKIP_CENTER_50 = 10,

        /** <summary>移動スキップ+Look.</summary> */
        SKIP_LOOK = 11,

        /** <summary>SKIP_LOOK+Z値0で移動.</summary> */
        SKIP_LOOK_ZERO = 12,

        /** <summary>移動スキップ+75%時待機.</summary> */
        SKIP_WAIT_75 = 13,

        /** <summary>移動スキップ+直置き+75%時待機+山札から.</summary> */
        SKIP_WAIT_75_FROM_DECK = 14,

        /** <summary>移動スキップで山札に戻す.</summary> */
        SKIP_TO_DECK = 15,

        /** <summary>ターゲット位置に出現.</summary> */
        DIRECT = 16,

        /**<summary>ターゲット位置に出現参照渡し.</summary> */
        DIRECT_REF = 17,

        /** <summary> ターゲット位置に出現+Look .</summary> */
        DIRECT_LOOK,

        /** <summary> ターゲット位置に出現+Look+自身がリーダー貫通レイヤー.</summary> */
        DIRECT_LOOK_SELF_LEADER,

        /** <summary> ターゲット位置に出現+手札ID .</summary> */
        DIRECT_HAND,

        /** <summary> 自身の位置に出現+手札ID .</summary> */
        DIRECT_SELF_HAND,

        /** <summary> ターゲット位置に出現+山札ID+MapMarker貫通 .</summary> */
        DIRECT_DECK,

        /** <summary> ターゲット位置に出現+リーダーID .</summary> */
        DIRECT_LEADER,

        /**<summary>ターゲット位置に出現参照渡し+リーダー用(MarkerObjの表示値変更なし).</summary> */
        DIRECT_LEADER_REF,

        /// <summary>
        /// Counting on from DIRECT_REF = 17, this member is 25 and PARABOLA is 26, so inserting a
        /// member above here shifts the numeric value of every later member.
        /// </summary>
        LOOK,

        /** <summary>放物線移動.</summary> */
        PARABOLA,

        /** <summary>曲線誘導移動.</summary> */
        HOMING,

        /// <summary>
        /// Takes the next implicit value after HOMING (28); ToStrMoveType resolves it only by its
        /// exact name.
        /// </summary>
        HOMING_WAIT,

        /** <summary>疑似弧描画移動.</summary> */
        ARC,

        /** <summary>疑似弧描画移動+Look .</summary> */
        ARC_LOOK,

        /// <summary>
        /// Implicit value 31, after ARC_LOOK at 30.
        /// </summary>
        ARC_UPWARDS,

        /** <summary>中央移動.</summary> */
        CENTER,

        /** <summary>自身の中央移動.</summary> */
        CENTER_SELF,

        /**<summary>自身の中央移動参照渡し.</summary> */
        CENTER_SELF_REF,

        /** <summary>相手の中央移動.</summary> */
        CENTER_TARGET,

        /** <summary>相手の中央移動参照渡し.</summary> */
        CENTER_TARGET_REF,

        /** <summary>自身の全て中央移動.</summary> */
        CENTER_SELF_ALL,

        /** <summary>自身の全て中央移動参照渡し.</summary> */
        CENTER_SELF_ALL_REF,

        /** <summary>相手の全て中央移動.</summary> */
        CENTER_TARGET_ALL,

        /** <summary>相手の全て中央移動参照渡し.</summary> */
        CENTER_TARGET_ALL_REF,

        /** <summary>アルゴリズム中央移動スキップ.</summary> */
        CENTER_SKIP,

        /** <summary>アルゴリズム中央移動スキップ:中央-50.</summary> */
        CENTER_SKIP_50,

        /// <summary>
        /// The last four members are 43 to 46 by the implicit count from DIRECT_REF = 17.
        /// </summary>
        DIRECT_EPPANEL_SELF,

        DIRECT_EPPANEL_OPPONENT,

        DIRECT_CENTER_DIRECT,

        NONE_CENTER_TARGET_ALL,
    }

    /// <summary>
    /// エフェクトの対象.
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// NONE is 0 and is also what ToStrTargetType returns for any string it does not list.
        /// </summary>
        NONE,

        NONE_WAIT,

        SINGLE,

        AREA_SELF,

        AREA_OPPONENT,

        AREA_ALL,

        SINGLE_ONLY_OPPONENT,
    }

    /// <summary>
    /// Parent of every pooled effect instance; InitTouchEffect creates it, and InitCommonEffect and
    /// its copies parent under its transform, so InitTouchEffect must run first.
    /// </summary>
    private GameObject _effectContainer;

    // バトルで削除するEffectのコンテナ
    private GameObject _battleEffectContainer;
    /// <summary>
    /// The pool that all Start, Stop, Fade and Buff lookups scan in order; an instance is free when
    /// IsOn() is false, and the pool never grows on demand.
    /// </summary>
    public IList<Effect> _effectList;

    // バトル専用エフェクトを作った時の辞書
    private IDictionary<string, EffectBattle> _playerBattleEffect;
    /// <summary>
    /// Keyed like _playerBattleEffect; InitEnemyBattleEffect empties it and GetEnemyEffectBattle
    /// reads it.
    /// </summary>
    private IDictionary<string, EffectBattle> _enemyBattleEffect;


    /// <summary>
    /// One row of an effect JSON table, held until the asset-group load finishes so the callback
    /// can instantiate and initialise from it.
    /// </summary>
    private class EffectDetail
    {
        public EffectType Type { get; private set; }
        public string Path { get; private set; }
        public string SePath { get; private set; }
        /// <summary>
        /// NUM from the JSON row: the total instances wanted for this row, the first instance plus
        /// Number - 1 clones.
        /// </summary>
        public int Number { get; private set; }
        public bool IsFollowScale { get; private set; }
        public EffectDetail(EffectType type, string path, string sePath, int number, bool isFollowScale)
        {
            this.Type = type;
            this.Path = path;
            this.SePath = sePath;
            this.Number = number;
            this.IsFollowScale = isFollowScale;
        }
    }

    /// <summary>
    /// Both battle flags go false then true within the same synchronous Init call, so they only
    /// read false before that call.
    /// </summary>
    public bool IsPlayerBattleEffectReady { get; private set; }
    public bool IsEnemyBattleEffectReady { get; private set; }
    public GameObject EffectContainer { get { return _effectContainer; } }

    /// <summary>
    /// Set true by Initialize, SetOnlyUIParticleShader, and by both SetUIParticleShader overloads
    /// once materials are attached, before their 3D assets finish loading.
    /// </summary>
    public bool IsPreInEffectReady { get; private set; }
    /// <summary>
    /// Lowered by InitCommonEffect when isBattle is set and raised again only after every instance
    /// and clone for that table exists.
    /// </summary>
    public bool IsFieldEffectReady { get; set; }
    public bool IsBattleUIEffectReady { get; set; }

    /// <summary>
    /// Instances made by InitCommonEffect with isBattle set; ClearBattleFeildEffect removes them
    /// from the pool and destroys them.
    /// </summary>
    private IList<GameObject> _battleFieldEffectList = new List<GameObject>();

    /// <summary>
    /// Instances from the most recent non-battle InitCommonEffect call; it is created on the first
    /// such call, which must come before DisposeLatestMadeEffects.
    /// </summary>
    private List<Effect> _latestEffectObjList { get; set; }

    /// <summary>
    /// Only allocates the pool and dictionaries; no container or effect exists until
    /// InitTouchEffect runs.
    /// </summary>
    public EffectMgr()
    {
        _effectContainer = null;
        _battleEffectContainer = null;
        _effectList = new List<Effect>();
        _playerBattleEffect = new Dictionary<string, EffectBattle>();
        _enemyBattleEffect = new Dictionary<string, EffectBattle>();

        IsPreInEffectReady = false;
        IsPlayerBattleEffectReady = false;
        IsEnemyBattleEffectReady = false;
        IsFieldEffectReady = false;
        IsBattleUIEffectReady = false;
    }

    ~EffectMgr()
    {
    }

    /// <summary>
    /// Reads rows of TYPE, PATH and NUM, creates the effect container, then makes NUM inactive
    /// copies of each row's prefab as pooled Effects before marking the manager ready. For example,
    /// a row of CMN_INPUT_TOUCH_1 with NUM 3 yields three pooled instances of that type. A row
    /// whose prefab cannot be fetched adds nothing, and an unknown TYPE string pools its copies as
    /// NONE.
    /// </summary>
    public void InitTouchEffect()
    {
        //初期化.
        IList strBlock = JsonMgr.GetJSON("Json/TouchEffectData");

        // int オブジェクト数初期化.
        int effectCount = 0;

        // EffectType タイプ初期化.
        EffectType etype = EffectType.NONE;

        // Goes through PrefabMgr, unlike InitCommonEffect, which loads through
        // Toolbox.ResourcesManager.
        PrefabMgr prefabMgr = GameMgr.GetIns().GetPrefabMgr();

        // エフェクトオブジェクトコンテナ.
        prefabMgr.Load("Prefab/Container/_EffectContainer");
        // The container is instantiated before the prefab asset is unloaded just below, so the
        // instance survives that UnLoad.
        _effectContainer = UnityEngine.Object.Instantiate(prefabMgr.Get("Prefab/Container/_EffectContainer")) as GameObject;
        // Parents the container under the game's root transform, so pooled effects move and are
        // destroyed with it.
        _effectContainer.transform.parent = Wizard.ToolboxGame.GameTransform;

        // アセットの解放.
        prefabMgr.UnLoad("Prefab/Container/_EffectContainer");

        // 使用するエフェクトの数だけ生成.
        foreach (IDictionary block in strBlock)
        {
            // 種別.
            etype = ToStrType(block["TYPE"].ToString());

            // パス名.
            string path = block["PATH"].ToString();

            // 個数.
            effectCount = int.Parse(block["NUM"].ToString());

            // エフェクトオブジェクト取得.
            prefabMgr.Load(path);
            // A cast to GameObject yields null if the asset is missing or of another type, which
            // the check inside the loop handles.
            GameObject effectPrefab = prefabMgr.Get(path) as GameObject;

            // インスタンス生成.
            for (int i = 0; i < effectCount; i++)
            {
                // Checked inside the loop, so a null prefab runs the loop NUM times without
                // creating anything.
                if (effectPrefab != null)
                {
                    GameObject ins = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
                    // SetParticleShader re-resolves each renderer's shaders by name and
                    // deactivates the instance, so it starts idle in the pool.
                    this.SetParticleShader(ins);
                    ins.SetActive(false);
                    ins.transform.parent = _effectContainer.transform;
                    // The Effect component is added at runtime; the pool only knows instances that
                    // have one.
                    _effectList.Add(ins.AddComponent<Effect>());
                    // Initialises through the instance just added at the end of the list.
                    _effectList[_effectList.Count - 1].Init(etype, ins, "", false);
                }
            }
        }

        // データベース初期化.
        Initialize();
    }

    /// <summary>
    /// Stops, unpools and destroys every instance from the most recent non-battle InitCommonEffect
    /// call, then empties the list so a second call does nothing. Object.Destroy is deferred until
    /// the end of the frame, but the instances are already out of the pool, so no Start call can
    /// pick them up.
    /// </summary>
    public void DisposeLatestMadeEffects()
    {
        for (int i = 0; i < _latestEffectObjList.Count; ++ i)
        {
            _latestEffectObjList[i].Stop();
            _effectList.Remove(_latestEffectObjList[i]);
            UnityEngine.Object.Destroy(_latestEffectObjList[i].gameObject);
        }
        _latestEffectObjList.Clear();
    }

    /// <summary>
    /// 共通エフェクトを読み込んで生成する.
    /// </summary>
    /// <returns>読み込んだアセットのパス一覧.</returns>
    public List<string> InitCommonEffect(string filePath, bool isBattle = false, bool isField = false, bool isBattleEffect = false, Action callback = null)
    {
        // A non-battle call replaces the tracked set, so instances from an earlier non-battle call
        // stay pooled and DisposeLatestMadeEffects no longer reaches them.
        if (!isBattle)
        {
            if (_latestEffectObjList == null)
            {
                _latestEffectObjList = new List<Effect>();
            }
            else
            {
                _latestEffectObjList.Clear();
            }
        }
        else
        {
            // Lowered at once so callers waiting on it do not see the previous table's state while
            // this load is in flight.
            IsFieldEffectReady = false;
        }

        if (isBattleEffect)
        {
            IsBattleUIEffectReady = false;
        }


        // A read that throws is swallowed and leaves strBlock null, so the table is treated as
        // empty and an empty asset list is passed on.
        IList strBlock = null;
        try
        {
            strBlock = JsonMgr.GetJSON(filePath);
        }
        catch
        {

        }

        // json 共通値.
        string path;
        string sePath;
        // Shared across rows and overwritten for each one before being copied into an
        // EffectDetail.
        int effectCount = 0;
        bool isFollowScale = false;

        // efefctData のデータを追加.
        IList<EffectDetail> effectDetailList = new List<EffectDetail>();
        // Filled in the same order as effectDetailList, one entry per row, so index i of one list
        // matches index i of the other.
        List<GameObject> effectObjList = new List<GameObject>();
        // This same list is returned to the caller, and material paths are appended to it later
        // from inside the load callback.
        List<string> effectAssetPathList = new List<string>();

        if (strBlock != null)
        {
            foreach (IDictionary block in strBlock)
            {
                // 種別.
                EffectType eType = ToStrType(block["TYPE"].ToString());

                // SE名
                sePath = block["SEPATH"].ToString();

                // パス名.
                path = block["PATH"].ToString();

                // 個数.
                effectCount = int.Parse(block["NUM"].ToString());

                // isFollowScale is reset for each entry, so an entry without SCALE_FOLLOW
                // defaults to off.
                isFollowScale = false;
                // Only the exact string "1" enables scale following; any other value, or a missing
                // key, leaves it off.
                if(block.Contains("SCALE_FOLLOW"))
                {
                    isFollowScale = block["SCALE_FOLLOW"].ToString() == "1";
                }

                // Details are queued rather than instantiated now, because the prefabs are only
                // usable after the group load below completes.
                EffectDetail effectDetail = new EffectDetail(eType, path, sePath, effectCount, isFollowScale);
                // Converts the JSON path to an Effect2D asset path, so one group load fetches
                // every prefab before any is instantiated.
                effectAssetPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.Effect2D));
                effectDetailList.Add(effectDetail);
            }
        }
        // Everything below runs only after the prefab group load finishes, which may be after this
        // method has returned.
        Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effectAssetPathList, () =>
        {
            if (isBattle)
            {
                // Battle loads record their prefab paths on the resources manager's battle list.
                Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(effectAssetPathList);
            }

            for (int i = 0; i < effectDetailList.Count; ++i)
            {
                GameObject effectObj = null;
                // Fetches the prefab that the group load has just brought in, using the same JSON
                // path converted again.
                GameObject prefabEffectObj = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(effectDetailList[i].Path, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
                // A missing prefab leaves effectObj null; the null is still stored below so later
                // indexes stay aligned.
                if (prefabEffectObj != null)
                {
                    // エフェクトをコンテナに登録
                    effectObj = UnityEngine.Object.Instantiate(prefabEffectObj) as GameObject;
                    effectObj.transform.parent = _effectContainer.transform;
                    // Added before cloning, so each clone made later already carries an Effect,
                    // fetched with GetComponent rather than added.
                    Effect effect = effectObj.AddComponent<Effect>();
                    _effectList.Add(effect);

                    // Se コンポーネントを付与
                    if (!string.IsNullOrEmpty(effectDetailList[i].SePath))
                    {
                        // A CRI Atom source is attached only when the row names a cue, and the cue
                        // name is the SEPATH value itself.
                        var soundEffect = effectObj.AddComponent<CriAtomSource>();
                        soundEffect.cueName = effectDetailList[i].SePath;
                    }
                    // Each instance gets the row's type, cue and scale flag, which is how the
                    // Start methods later find it by type.
                    effect.Init(effectDetailList[i].Type, true, effectDetailList[i].SePath, effectDetailList[i].IsFollowScale);

                    // バトルで使うエフェクトか？
                    if (isBattle)
                    {
                        _battleFieldEffectList.Add(effectObj);
                    }
                    else
                    {
                        _latestEffectObjList.Add(effect);
                    }
                }

                // Stored even when null, so effectObjList[i] always matches effectDetailList[i] in
                // the cloning loop.
                effectObjList.Add(effectObj);
            }

            // マテリアル、シェーダー付与
            effectAssetPathList.AddRange(SetUIParticleShader(effectObjList, () =>
            {
                // 生成数の調整
                for (int i = 0; i < effectDetailList.Count; ++i)
                {
                    // Runs Number - 1 times because the first instance already exists: NUM 3 gives
                    // one original and two clones, while NUM 0 or 1 gives only the original. The
                    // clones are made after SetUIParticleShader has attached materials, so they
                    // copy them from the original.
                    for (int j = 0; j < (effectDetailList[i].Number) - 1; ++j)
                    {
                        // Rows whose prefab failed to load produce neither an original nor clones.
                        if (effectObjList[i] != null)
                        {
                            // Cloning the prepared instance, rather than the prefab, copies its
                            // Effect component, its cue source and any assigned materials.
                            GameObject effectObj = UnityEngine.Object.Instantiate(effectObjList[i]) as GameObject;
                            effectObj.transform.parent = _effectContainer.transform;
                            Effect effect = effectObj.GetComponent<Effect>();
                            _effectList.Add(effect);
                            _effectList[_effectList.Count - 1].Init(effectDetailList[i].Type, true, effectDetailList[i].SePath, effectDetailList[i].IsFollowScale);

                            // バトルで使うエフェクトか？
                            if (isBattle)
                            {
                                _battleFieldEffectList.Add(effectObj);
                            }
                            else
                            {
                                _latestEffectObjList.Add(effect);
                            }

                        }
                    }
                }
                // Raised only after every clone exists, so a true flag means the whole table is
                // pooled.
                if (isBattle)
                {
                    IsFieldEffectReady = true;
                }

                if (isBattleEffect)
                {
                    IsBattleUIEffectReady = true;
                }
                // The optional callback runs last, after the ready flags are set.
                if (callback != null)
                {
                    callback();
                }
            }, isBattle, isField));
        }, true);

        // Returned right away; it holds the prefab paths now, and the material paths join it only
        // when the load callback runs.
        return effectAssetPathList;
    }

    /// <summary>
    /// Collects 3D asset paths from Animation children named with "md_" and material paths from
    /// renderers named with "ef_", "sp_" or "img_", then loads the materials as a group. Once they
    /// load, it attaches them and loads the 3D assets, and then runs the callback. Objects are left
    /// inactive unless both isBattle and isField are true. The returned list holds only material
    /// paths; it grows as paths are collected here, before any loading finishes.
    /// </summary>
    public List<string> SetUIParticleShader(List<GameObject> effectObjList, Action callback, bool isBattle = false, bool isField = false)
    {
        List<string> effectPathList = new List<string>();

        List<string> effect3DPathList = new List<string>();
        for (int i = 0; i < effectObjList.Count; ++i)
        {
            if (effectObjList[i] != null)
            {
                // Passing true includes inactive children, so deactivated parts of the effect are
                // scanned as well.
                var animList = effectObjList[i].transform.GetComponentsInChildren<Animation>(true);
                for (int animListIndex = 0; animListIndex < animList.Length; ++animListIndex)
                {
                    // An ordinal, case-sensitive substring test, so the prefix may appear anywhere
                    // in the name.
                    if (animList[animListIndex].gameObject.name.IndexOf("md_", System.StringComparison.Ordinal) > -1)
                    {
                        // Strips "(Clone)" so the instance name maps back to its asset name.
                        string name = animList[animListIndex].gameObject.name.Replace("(Clone)", "");
                        // The 3D list may hold duplicates; unlike material paths, no Contains
                        // check is made here.
                        effect3DPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect3D));
                    }
                }

                // Inactive renderers are included here too, so the material pass covers the whole
                // hierarchy.
                var renderers = effectObjList[i].transform.GetComponentsInChildren<Renderer>(true);

                for (int j = 0; j < renderers.Length; ++j)
                {
                    if (renderers[j] != null)
                    {
                        // Only renderers whose names carry one of these three markers get a
                        // material; any other renderer keeps what it has.
                        if (renderers[j].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                            || renderers[j].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                            || renderers[j].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                        {
                            string name = renderers[j].gameObject.name.Replace("(Clone)", "");
                            // AddEffectPath splits "&" names into main and trail materials and
                            // skips paths already listed.
                            AddEffectPath(name, effectPathList);
                        }
                    }
                }

                // The object is deactivated unless both flags are true: isBattle true with isField
                // false still deactivates it.
                if (!isBattle
                    || !isField)
                {
                    effectObjList[i].SetActive(false);
                }
            }
        }

        // Materials must finish loading before LoadObject in AttachMaterialAndShader can return
        // them, so attaching happens only in this callback.
        Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effectPathList, () =>
        {
            if (isBattle)
            {
                // Battle loads record their material paths on the same battle list as the prefabs.
                Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(effectPathList);
            }

            for (int i = 0; i < effectObjList.Count; ++i)
            {
                if (effectObjList[i] != null)
                {
                    // The object is made active while its materials are attached, then deactivated
                    // again below under the same two-flag rule.
                    effectObjList[i].SetActive(true);

                    var renderers = effectObjList[i].transform.GetComponentsInChildren<Renderer>(true);

                    for (int j = 0; j < renderers.Length; ++j)
                    {
                        if (renderers[j] != null)
                        {
                            if (renderers[j].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                                || renderers[j].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                                || renderers[j].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                            {
                                string name = renderers[j].gameObject.name.Replace("(Clone)", "");
                                // A name with "&" carries both a main and a trail material, so it
                                // is handed to SetTrailRenderer.
                                if (name.Contains("&"))
                                {
                                    SetTrailRenderer(name, effectPathList, renderers[j]);
                                }
                                else if (effectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
                                {
                                    // Attaches only when the material path was collected, which
                                    // for a name without "&" holds for every renderer that passed
                                    // the name test.
                                    this.AttachMaterialAndShader(effectObjList[i], renderers[j]);
                                }
                            }
                        }
                    }

                    if (!isBattle
                        || !isField)
                    {
                        effectObjList[i].SetActive(false);
                    }
                }
            }

            // Raised as soon as materials are attached, before the 3D assets below finish loading;
            // callers that need those must wait for the callback.
            IsPreInEffectReady = true;
            // 3Dエフェクトのアセットを読み込む
            Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effect3DPathList, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, true);
        }, true);

        return effectPathList;
    }

    /// <summary>
    /// Turns a renderer name into Effect2DMaterials paths, without duplicates. "ef_a&amp;ef_b" adds
    /// two paths, "ef_a&amp;" adds one because empty parts are skipped, and a name without "&amp;"
    /// adds itself.
    /// </summary>
    private void AddEffectPath(string assetName, List<string> effectPathList)
    {
        if (assetName.Contains("&"))
        {
            string[] splitEffectPathList = assetName.Split('&');
            for (int effectPathListIndex = 0; effectPathListIndex < splitEffectPathList.Length; ++effectPathListIndex)
            {
                string effectPath = splitEffectPathList[effectPathListIndex];
                if (effectPath.IsNotNullOrEmpty())
                {
                    if (!effectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(effectPath, ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
                    {
                        effectPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(effectPath, ResourcesManager.AssetLoadPathType.Effect2DMaterials));
                    }
                }
            }
        }
        else
        {
            if (!effectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
            {
                effectPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials));
            }
        }
    }

    /// <summary>
    /// Set the trail renderer.
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="effectPathList"></param>
    /// <param name="renderer"></param>
    private void SetTrailRenderer(string assetName, List<string> effectPathList, Renderer renderer)
    {
        // Callers only pass names that contain "&", so Split yields at least two parts; parts
        // after the second are loaded by AddEffectPath but not attached here.
        string[] splitEffectName = assetName.Split('&');

        // The part before the first "&" becomes the renderer's main material.
        string effect = splitEffectName[0];
        if (effect.IsNotNullOrEmpty()
            && effectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(effect, ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
        {
            // Attached only when its path is in the loaded list, so an empty leading part such as
            // "&ef_b" leaves the main material unchanged.
            AttachMaterialAndShader(renderer, effect, false);
        }

        // The second part becomes the particle trail material, which needs a
        // ParticleSystemRenderer.
        string trail = splitEffectName[1];
        if (trail.IsNotNullOrEmpty()
            && effectPathList.Contains(Toolbox.ResourcesManager.GetAssetTypePath(trail, ResourcesManager.AssetLoadPathType.Effect2DMaterials)))
        {
            AttachMaterialAndShader(renderer, trail, true);
        }
    }

    /// <summary>
    /// The single-object form of the list overload. Differences: it returns an empty list at once
    /// for a null object, never reactivates the object before attaching, attaches to every matching
    /// renderer without a name-without-"&amp;" membership check, and passes false instead of true
    /// as the last argument of the material load.
    /// </summary>
    public List<string> SetUIParticleShader(GameObject effectObj, Action callback, bool isBattle = false, bool isField = false)
    {
        List<string> effectPathList = new List<string>();

        if (effectObj == null)
        {
            return effectPathList;
        }

        List<string> effect3DPathList = new List<string>();
        var animList = effectObj.transform.GetComponentsInChildren<Animation>(true);
        for (int animListIndex = 0; animListIndex < animList.Length; ++animListIndex)
        {
            if (animList[animListIndex].gameObject.name.IndexOf("md_", System.StringComparison.Ordinal) > -1)
            {
                string name = animList[animListIndex].gameObject.name.Replace("(Clone)", "");
                effect3DPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect3D));
            }
        }

        // Kept in a local so the load callback reuses the same renderer array instead of searching
        // the hierarchy again.
        Renderer[] renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i] != null)
            {
                if (renderers[i].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                {
                    string name = renderers[i].gameObject.name.Replace("(Clone)", "");
                    AddEffectPath(name, effectPathList);
                }

                // This sits inside the renderer loop, so an object with no non-null renderer is
                // never deactivated here.
                if (!isBattle
                    || !isField)
                {
                    effectObj.SetActive(false);
                }
            }
        }

        Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effectPathList, () =>
        {
            if (isBattle)
            {
                Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(effectPathList);
            }

            for (int i = 0; i < renderers.Length; ++i)
            {
                if (renderers[i] != null)
                {
                    if (renderers[i].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                        || renderers[i].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                        || renderers[i].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                    {
                        string name = renderers[i].gameObject.name.Replace("(Clone)", "");
                        if (name.Contains("&"))
                        {
                            SetTrailRenderer(name, effectPathList, renderers[i]);
                        }
                        else
                        {
                            // Unlike the list overload, no check confirms that the material path
                            // was collected before attaching.
                            this.AttachMaterialAndShader(effectObj, renderers[i]);
                        }
                    }
                }
            }

            // Raised before the 3D assets load, as in the list overload.
            IsPreInEffectReady = true;

            //指定したアセットを読み込む
            Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effect3DPathList, () =>
            { 
                if (callback != null)
                {
                    callback();
                }
            }, true);
        }, false);

        return effectPathList;
    }

    /// <summary>
    /// Performs only the loading half of SetUIParticleShader: it deactivates the object, collects
    /// the same 2D material and 3D paths, loads both groups in sequence and runs the callback. It
    /// attaches no materials and does not touch IsPreInEffectReady.
    /// </summary>
    public List<string> LoadUIParticleShader(GameObject effectObj, Action callback, bool isBattle = false)
    {
        List<string> effectPathList = new List<string>();

        if (effectObj == null)
        {
            return effectPathList;
        }

        List<string> effect3DPathList = new List<string>();
        var animList = effectObj.transform.GetComponentsInChildren<Animation>(true);
        for (int animListIndex = 0; animListIndex < animList.Length; ++animListIndex)
        {
            if (animList[animListIndex].gameObject.name.IndexOf("md_", System.StringComparison.Ordinal) > -1)
            {
                string name = animList[animListIndex].gameObject.name.Replace("(Clone)", "");
                effect3DPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect3D));
            }
        }

        Renderer[] renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);
        // The object is deactivated unconditionally here, unlike the two-flag rule in the
        // SetUIParticleShader overloads.
        effectObj.SetActive(false);

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i] != null)
            {
                if (renderers[i].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                {
                    string name = renderers[i].gameObject.name.Replace("(Clone)", "");
                    AddEffectPath(name, effectPathList);
                }
            }
        }

        Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effectPathList, () =>
        {
            if (isBattle)
            {
                // Battle loads still record the material paths, although nothing is attached.
                Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(effectPathList);
            }

            // 3Dエフェクトのアセットを読み込む
            Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(effect3DPathList, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, true);
        }, false);

        return effectPathList;
    }

    // マテリアルやシェーダーの読み込みをして、付与するだけ
    public void SetOnlyUIParticleShader(GameObject effectObj)
    {
        // Starts an asset-free pass: the list only feeds SetTrailRenderer's membership checks,
        // since nothing is group-loaded here.
        List<string> effectPathList = new List<string>();

        if (effectObj == null)
        {
            return;
        }

        // Both passes below use this one array, so the same renderers are scanned twice.
        Renderer[] renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i] != null)
            {
                if (renderers[i].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                {
                    string name = renderers[i].gameObject.name.Replace("(Clone)", "");
                    AddEffectPath(name, effectPathList);
                }
            }
        }

        // Every "&" part was just added to effectPathList, so SetTrailRenderer's checks pass for
        // any non-empty part; materials come straight from LoadObject without waiting for a load.
        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i] != null)
            {
                if (renderers[i].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("sp_", System.StringComparison.Ordinal) > -1
                    || renderers[i].gameObject.name.IndexOf("img_", System.StringComparison.Ordinal) > -1)
                {
                    string name = renderers[i].gameObject.name.Replace("(Clone)", "");
                    if (name.Contains("&"))
                    {
                        SetTrailRenderer(name, effectPathList, renderers[i]);
                    }
                    else
                    {
                        this.AttachMaterialAndShader(effectObj, renderers[i]);
                    }
                }
            }
        }
        // Raised synchronously, since nothing here waits on a load.
        IsPreInEffectReady = true;
    }

    /// <summary>
    /// For an instance, which has "(Clone)" in its root name, it assigns renderer.material, which
    /// Unity gives a per-renderer copy, so the prefab is untouched. Otherwise it assigns
    /// sharedMaterial, which changes the material for every renderer that shares it. Either way the
    /// shader is then looked up again by its own name with Shader.Find.
    /// </summary>
    private void AttachMaterialAndShader(GameObject effectObj, Renderer renderers)
    {
        if (effectObj.name.Contains("(Clone)"))
        {
            string name = renderers.gameObject.name.Replace("(Clone)", "");
            // Strips "(Clone)" from the renderer's name so it maps to the material asset name.
            renderers.material = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
            // Shader.Find by the same name swaps in the shader of that name that the runtime can
            // find, in place of the one referenced by the loaded material.
            renderers.material.shader = Shader.Find(renderers.material.shader.name);
        }
        else
        {
            // On a non-instance the renderer name is used unchanged, without stripping "(Clone)".
            var name = renderers.gameObject.name;
            renderers.sharedMaterial = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
            renderers.sharedMaterial.shader = Shader.Find(renderers.sharedMaterial.shader.name);
        }
    }

    /// <summary>
    /// isTrail selects the particle trail slot, which needs the renderer to be a
    /// ParticleSystemRenderer; otherwise the main material slot is replaced. Both paths then
    /// re-find the shader by name, as in the other overload.
    /// </summary>
    private void AttachMaterialAndShader(Renderer renderers, string assetName, bool isTrail)
    {
        if (isTrail)
        {
            var ps = renderers as ParticleSystemRenderer;
            ps.trailMaterial = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
            ps.trailMaterial.shader = Shader.Find(ps.trailMaterial.shader.name);
        }
        else
        {
            renderers.material = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
            renderers.material.shader = Shader.Find(renderers.material.shader.name);
        }

    }

    /// <summary>
    /// Only renderers named with "ef_" are switched, not "sp_" or "img_". Each gets the shader
    /// whose name is its current one plus "(Mask)", for example "X" becomes "X(Mask)", and
    /// _StencilMask is set to stencil, 1 by default. Reading .material gives each renderer its own
    /// material copy, so the prefab keeps its shader.
    /// </summary>
    public void ChangeMaskShader(GameObject effectObj, int stencil = 1)
    {
        var renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);

        for (var i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] != null)
            {
                if (renderers[i].gameObject.name.IndexOf("ef_", System.StringComparison.Ordinal) > -1)
                {
                    var mat = renderers[i].material;
                    mat.shader = Shader.Find(mat.shader.name + "(Mask)");
                    mat.SetInt("_StencilMask", stencil);
                }
            }
        }
    }

    /// <summary>
    /// Used by InitTouchEffect on fresh instances. Unlike the UI path, it applies no name filter:
    /// every renderer's main shader is re-found by name, "&amp;" renderers also get their trail
    /// shader re-found, and the object is then deactivated so it starts idle in the pool.
    /// </summary>
    public void SetParticleShader(GameObject effectObj)
    {
        var renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);

        for (var i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].gameObject.name.Contains("&"))
            {
                var ps = renderers[i] as ParticleSystemRenderer;
                ps.trailMaterial.shader = Shader.Find(ps.trailMaterial.shader.name);
                renderers[i].material.shader = Shader.Find(renderers[i].material.shader.name);
            }
            else
            {
                renderers[i].material.shader = Shader.Find(renderers[i].material.shader.name);
            }
        }
        effectObj.SetActive(false);
    }


    ////////////////////////////////////////////////////////////////
    //                          String 2 Enum Stuffs              //
    ////////////////////////////////////////////////////////////////
    private static Dictionary<string, EffectType> _effectTypeCache;
    /// <summary>
    /// Both caches map exact enum names to values, for example "CMN_UI_COST_1" to CMN_UI_COST_1,
    /// and are filled once for the whole type.
    /// </summary>
    private static Dictionary<string, MoveType> _moveTypeCache;

    // スタティックコンストラクタ.
    static EffectMgr()
    {
        // Sized by member count, so neither dictionary needs to grow while it is being filled.
        _effectTypeCache = new Dictionary<string, EffectType>(Enum.GetValues(typeof(EffectType)).Length);
        _moveTypeCache = new Dictionary<string, MoveType>(Enum.GetValues(typeof(MoveType)).Length);
        foreach (EffectType eff in Enum.GetValues(typeof(EffectType)))
        {
            // Keys come from ToString, so two members sharing one numeric value would yield a
            // duplicate key, and Add would throw inside the static constructor.
            _effectTypeCache.Add(eff.ToString(), eff);
        }
        foreach (MoveType move in Enum.GetValues(typeof(MoveType)))
        {
            _moveTypeCache.Add(move.ToString(), move);
        }
    }

    // EffectType変換.
    public static EffectType ToStrType(string str)
    {
        // The match is exact and case-sensitive; any unknown string gives NONE, while a null
        // string throws ArgumentNullException from the dictionary lookup.
        EffectType eType;
        if (!_effectTypeCache.TryGetValue(str, out eType))
        {
            eType = EffectType.NONE;
        }
        return eType;
    }

    // MoveType変換.
    public static MoveType ToStrMoveType(string str)
    {
        // Same rule as ToStrType: an unknown name gives NONE.
        MoveType mType;
        if (!_moveTypeCache.TryGetValue(str, out mType))
        {
            mType = MoveType.NONE;
        }
        return mType;
    }

    // EngineType変換.
    public static EngineType ToStrEngineType(string str)
    {
        // A plain switch, so null or any unlisted string, such as lowercase "shuriken", falls
        // through to NONE without throwing.
        switch (str)
        {
        case "NONE":
            return EngineType.NONE;

        case "SHURIKEN":
            return EngineType.SHURIKEN;

        case "FLATOUT":
            return EngineType.FLATOUT;

        case "SOLID":
            return EngineType.SOLID;

        }

        return EngineType.NONE;
    }

    // TargetType変換.
    public static TargetType ToStrTargetType(string str)
    {
        // Expects lowercase names, unlike the other converters; "SINGLE" in capitals does not
        // match and gives NONE.
        switch (str)
        {
        case "none":
            return TargetType.NONE;

        case "none_wait":
            return TargetType.NONE_WAIT;

        case "single":
            return TargetType.SINGLE;

        case "area_self":
            return TargetType.AREA_SELF;

        case "area_opponent":
            return TargetType.AREA_OPPONENT;

        case "area_all":
            return TargetType.AREA_ALL;

        case "single_only_opponent":
            return TargetType.SINGLE_ONLY_OPPONENT;
        }

        return TargetType.NONE;
    }

    /// <summary>
    /// Empties the player dictionary, recreating it if it was null, and leaves
    /// IsPlayerBattleEffectReady true on return.
    /// </summary>
    public void InitBattleEffect()
    {
        IsPlayerBattleEffectReady = false;

        if (_playerBattleEffect == null)
        {
            _playerBattleEffect = new Dictionary<string, EffectBattle>();
        }
        else
        {
            _playerBattleEffect.Clear();
        }

        IsPlayerBattleEffectReady = true;
    }

    /// <summary>
    /// Mirror of InitBattleEffect for the enemy dictionary and its flag.
    /// </summary>
    public void InitEnemyBattleEffect()
    {
        IsEnemyBattleEffectReady = false;

        if (_enemyBattleEffect == null)
        {
            _enemyBattleEffect = new Dictionary<string, EffectBattle>();
        }
        else
        {
            _enemyBattleEffect.Clear();
        }


        IsEnemyBattleEffectReady = true;
    }

    /// <summary>
    /// Only marks the manager ready; InitTouchEffect calls it after building its pool.
    /// </summary>
    public void Initialize()
    {
        IsPreInEffectReady = true;
    }

    /// <summary>
    /// Returns finished effects to the pool: any instance that is on but no longer playing is
    /// turned off and deactivated, so the Start methods can pick it again. CMN_INPUT_DRAG_1 is
    /// exempt and stays on until one of the stop methods ends it.
    /// </summary>
    public void Update()
    {
        // エフェクト再生状態を監視.
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i] != null
                && _effectList[i].IsOn()
                && !_effectList[i].IsPlay()
                && _effectList[i].GetEffectType() != EffectType.CMN_INPUT_DRAG_1)
            {
                // 再生が終わったものは非アクティブ化.
                _effectList[i].Off();
                _effectList[i].GetGameObjIns().SetActive(false);
            }
        }
    }

    /// <summary>
    /// First fit: starts the first free instance of the type and returns it, or returns null when
    /// every instance of that type is on. A layer of -1 keeps the instance's layers, while any
    /// other value is applied to its whole hierarchy before Play.
    /// </summary>
    public Effect Start(EffectType type, Vector3 pos, Quaternion rot, int layer = -1)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {
                if (layer != -1)
                {
                    MotionUtils.SetLayerAll(_effectList[i].gameObject, layer);
                }
                _effectList[i].Play(pos, rot);
                return _effectList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-free search; obj is handed to the Effect's Play along with the position.
    /// </summary>
    public Effect Start(EffectType type, Vector3 pos, GameObject obj = null)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {
                _effectList[i].Play(pos, obj);
                return _effectList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Holds the instance taken over by the last position-based Start call, so ClearLastCacheEffect
    /// can stop it later.
    /// </summary>
    private Effect _lastCacheEffect = null;
    public void ClearLastCacheEffect()
    {
        if (_lastCacheEffect != null)
        {
            _lastCacheEffect.Stop();
        }
        _lastCacheEffect = null;
    }

    /// <summary>
    /// Plays the first free instance at (posX, posY, 0); if none is free, restarts the first
    /// instance of the type instead. For example, with two instances of a type both playing, the
    /// earlier one in the pool is stopped and replayed at the new position and stays recorded for
    /// ClearLastCacheEffect. With no instances of the type at all, it returns null.
    /// </summary>
    public Effect Start(EffectType type, float posX, float posY)
    {
        // Cleared first so an instance taken over by an earlier call is not reused by mistake.
        _lastCacheEffect = null;
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {

                _effectList[i].Play(posX, posY, 0.0f);
                // A free instance was found, so nothing was taken over and ClearLastCacheEffect
                // must not stop anything.
                _lastCacheEffect = null;
                return _effectList[i];
            }
            // Records only the first instance of the type met before a free one is found; later
            // ones are ignored.
            if(_effectList[i].GetEffectType() == type
                && _lastCacheEffect == null)
            {
                _lastCacheEffect = _effectList[i];
            }
        }
        if (_lastCacheEffect == null)
        {
            return null;
        }
        // Stop before Play restarts the busy instance from the beginning.
        _lastCacheEffect.Stop();
        _lastCacheEffect.Play(posX, posY, 0.0f);
        return _lastCacheEffect;
    }

    /// <summary>
    /// Plays the first free instance of the type with no position argument, or returns null when
    /// none is free.
    /// </summary>
    public Effect Start(EffectType type)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {

                _effectList[i].Play();
                return _effectList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Like Start with a position, but FadeIn is called before Play, and nothing is taken over when
    /// the pool is exhausted.
    /// </summary>
    public Effect StartTouchEffect(EffectType type, float posX, float posY)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {
                _effectList[i].FadeIn();
                _effectList[i].Play(posX, posY, 0.0f);
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the instance by its GameObject instead of by type and plays it whether or not it is
    /// already on.
    /// </summary>
    public Effect FadePlay(GameObject obj, float posX, float posY)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].gameObject == obj)
            {
                _effectList[i].FadeIn();
                _effectList[i].Play(posX, posY, 0.0f);
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Fades out the instance owning obj, with no check on its on-state.
    /// </summary>
    public Effect FadeStop(GameObject obj)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].gameObject == obj)
            {
                _effectList[i].FadeOut();
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Fades out only the first instance of the type that is on; other playing instances of that
    /// type continue.
    /// </summary>
    public Effect FadeStop(EffectType type)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && _effectList[i].IsOn())
            {
                _effectList[i].FadeOut();
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Stops only the first instance of the type that is on; call it repeatedly to stop several.
    /// </summary>
    public Effect Stop(EffectType type)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i] != null && _effectList[i].GetEffectType() == type && _effectList[i].IsOn())
            {
                _effectList[i].Stop();
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Takes the first free instance of the type and calls PlayBuff with obj; StopBuff and
    /// CheckPlayBuff later find it through GetChaseObjIns.
    /// </summary>
    public Effect StartBuff(EffectType type, GameObject obj)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {

                _effectList[i].PlayBuff(obj);
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First free instance of the type, started with both endpoint objects.
    /// </summary>
    public Effect StartBuffLookAt(EffectType type, GameObject fromObject, GameObject toObject)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {

                _effectList[i].StartLookAtEffect(fromObject, toObject);
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First free instance of the type, started from fromObject with toCamera as the target.
    /// </summary>
    public Effect StartBuffLookAtCamera(EffectType type, GameObject fromObject, Camera toCamera)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && !_effectList[i].IsOn())
            {
                _effectList[i].StartLookAtCameraEffect(fromObject, toCamera);
                return _effectList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Matches type, chase object and on-state together, so a buff of the same type on a different
    /// object is left running.
    /// </summary>
    public Effect StopBuff(EffectType type, GameObject obj)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && _effectList[i].GetChaseObjIns() == obj && _effectList[i].IsOn())
            {
                _effectList[i].StopBuff();
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same match as StopBuff but changes nothing; null means no such buff is playing on
    /// obj.
    /// </summary>
    public Effect CheckPlayBuff(EffectType type, GameObject obj)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i].GetEffectType() == type && _effectList[i].GetChaseObjIns() == obj && _effectList[i].IsOn())
            {
                return _effectList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing if the container already exists, so repeated calls create only one; the prefab
    /// is unloaded right after instantiation, as in InitTouchEffect.
    /// </summary>
    public void SetupEffectContainer()
    {
        if(_battleEffectContainer != null)
        {
            return;
        }
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/Container/_BattleEffectContainer");
        _battleEffectContainer = UnityEngine.Object.Instantiate(GameMgr.GetIns().GetPrefabMgr().Get("Prefab/Container/_BattleEffectContainer")) as GameObject;
        // Parented under the game manager's object rather than the general effect container.
        _battleEffectContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

        // アセットの解放.
        GameMgr.GetIns().GetPrefabMgr().UnLoad("Prefab/Container/_BattleEffectContainer");
    }

    /// <summary>
    /// Object.Destroy only takes effect at the end of the frame, but the field is cleared now, so
    /// SetupEffectContainer can build a new container in the same frame.
    /// </summary>
    public void DestroyBattleEffectContainer()
    {
        if (_battleEffectContainer != null)
        {
            UnityEngine.Object.Destroy(_battleEffectContainer);
        }
        _battleEffectContainer = null;
    }

    /// <summary>
    /// Destroys at once; the field is cleared only when there was a container.
    /// </summary>
    public void ImmediateDestroyBattleEffectContainer()
    {
        if (_battleEffectContainer != null)
        {
            UnityEngine.Object.DestroyImmediate(_battleEffectContainer);
            _battleEffectContainer = null;
        }
    }

    /// <summary>
    /// Unpools and destroys every instance made by battle loads. Unity's == treats objects already
    /// destroyed as null, so those are skipped, and the list is emptied afterwards either way.
    /// </summary>
    public void ClearBattleFeildEffect()
    {
        for (int i = 0; i < _battleFieldEffectList.Count; ++i)
        {
            GameObject effectObj = _battleFieldEffectList[i];

            if (effectObj != null)
            {
                _effectList.Remove(effectObj.GetComponent<Effect>());
                UnityEngine.Object.Destroy(effectObj);
            }
        }

        _battleFieldEffectList.Clear();
    }

    /// <summary>
    /// Destroys every Effect under the container, inactive ones included, that is no longer in the
    /// pool, such as instances dropped through RemoveEffectList.
    /// </summary>
    public void RestUnneededEffect()
    {
        var container = EffectContainer.GetComponentsInChildren<Effect>(true);
        for (var i = 0; i < container.Count(); i++)
        {
            if (!_effectList.Contains(container[i]))
            {
                UnityEngine.Object.Destroy(container[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Only unpools the effect; its GameObject stays until something destroys it, for example
    /// RestUnneededEffect.
    /// </summary>
    public void RemoveEffectList(Effect effect)
    {
        _effectList.Remove(effect);
    }

    /// <summary>
    /// 引数のエフェクトをロードして生成し、マテリアルとシェーダーを付与した後に
    /// 生成したインスタンスをコールバックで返す
    /// </summary>
    public static IEnumerator LoadAndInstantiate2dEffectCoroutine(string effectName, Action<GameObject, List<string>> finishCallback)
    {
        // Wraps the name in a one-element array and hands back the first, and only, created
        // instance.
        yield return LoadAndInstantiate2dEffectsCoroutine(new[] { effectName }, (createEffects, loadedAssets) =>
        {
            finishCallback.Call(createEffects[0], loadedAssets);
        });
    }

    /// <summary>
    /// 引数のエフェクトをロードして生成し、マテリアルとシェーダーを付与した後に
    /// 生成したインスタンスをコールバックで返す
    /// </summary>
    public static IEnumerator LoadAndInstantiate2dEffectsCoroutine(IEnumerable<string> effectNames, Action<List<GameObject>, List<string>> finishCallback)
    {
        // Runs three steps in order: load the prefabs, instantiate them, then load and attach
        // materials. The callback gets the instances and the prefab plus material paths; 3D asset
        // paths are loaded but not included. The instances are not parented to the effect
        // container and never enter the pool.
        List<string> loadedAssets = null;
        yield return Load2dEffectsCoroutine(effectNames, (result) =>
        {
            loadedAssets = result;
        });

        // Runs only after the load coroutine has finished, so LoadObject can return each prefab.
        var createdEffects = Instantiate2dEffects(effectNames);

        yield return LoadEffectShadersCoroutine(createdEffects, (result) =>
        {
            // loadedAssets is already set by the first step, so the material paths are appended to
            // the prefab paths.
            loadedAssets.AddRange(result);
        });

        finishCallback.Call(createdEffects, loadedAssets);
    }

    private static IEnumerator Load2dEffectsCoroutine(IEnumerable<string> effectNames, Action<List<string>> finishCallback)
    {
        // Maps each effect name to its Effect2D asset path in input order.
        var assets = effectNames.Select(x => Toolbox.ResourcesManager.GetAssetTypePath(x, ResourcesManager.AssetLoadPathType.Effect2D)).ToList();
        yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(assets, null, true);

        finishCallback.Call(assets);
    }

    private static List<GameObject> Instantiate2dEffects(IEnumerable<string> effectNames)
    {
        List<GameObject> createEffects = new List<GameObject>();
        foreach (var effectName in effectNames)
        {
            // Each prefab is instantiated without a parent or Effect component, in the same order
            // as effectNames.
            GameObject effectObj = UnityEngine.Object.Instantiate(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(effectName, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
            createEffects.Add(effectObj);
        }
        return createEffects;
    }

    private static IEnumerator LoadEffectShadersCoroutine(List<GameObject> effects, Action<List<string>> finishCallback)
    {
        bool isLoading = true;
        // Goes through the manager instance, so this also raises IsPreInEffectReady; isBattle and
        // isField default to false, which leaves the effects inactive.
        var assets = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effects, () =>
        {
            isLoading = false;
        });

        // Yields once per frame until SetUIParticleShader's callback clears the flag, which
        // happens after the material and 3D loads finish.
        while (isLoading)
        {
            yield return null;
        }

        finishCallback.Call(assets);
    }

    public EffectBattle GetEffectBattle(string key)
    {
        // Plain indexer: a key not present throws KeyNotFoundException, and InitBattleEffect
        // empties this dictionary.
        return _playerBattleEffect[key];
    }

    public EffectBattle GetEnemyEffectBattle(string key)
    {
        // Same lookup on the enemy dictionary, which InitEnemyBattleEffect empties.
        return _enemyBattleEffect[key];
    }
}
