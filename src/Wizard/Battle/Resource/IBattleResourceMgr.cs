using System;
using UnityEngine;
using Cute;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
    /// <summary>
    /// バトル中のリソース (エフェクト、共有オブジェクト、カードのマテリアル) の読み込みと参照管理
    /// 読み込みは演出 (Vfx) として返り、演出の終了時に読み込みが終わっている。
    /// エフェクトのインスタンスを扱う部分は IBattleResourceMgr.Effect.cs (EffectMgr が要る)。
    /// </summary>
    public partial interface IBattleResourceMgr
    {
        /// <summary>アセットの読み込み。読み込み後に action を呼ぶ</summary>
        VfxBase LoadAsset(string path, ResourcesManager.AssetLoadPathType pathType, Action action);

        /// <summary>フルパスでのアセットの読み込み</summary>
        VfxBase LoadAsset(string fullPath, Action action = null);

        /// <summary>バトルエフェクトとそのSEの読み込み (参照カウントを増やす)</summary>
        VfxBase LoadEffectBattle(string objectFullPath, string objectPath, string sePath);

        /// <summary>バトルエフェクトの参照カウントを減らす (0 で解放)</summary>
        VfxBase DecrementEffectBattleRefCount(string objectPath);

        /// <summary>複数の演出で共有するオブジェクトの読み込み</summary>
        VfxBase LoadShardObject(string path, bool isCreateSharedInstance = true);

        /// <summary>共有オブジェクトのただ一つのインスタンス</summary>
        GameObject GetSharedObject(string path);

        /// <summary>読み込み済みの共有オブジェクトから新しいインスタンスを作る</summary>
        GameObject InstantiateSharedObject(string path);

        /// <summary>レアリティごとのカードのマテリアルの読み込み</summary>
        VfxBase LoadRerityMaterial(bool isBattle, bool isSpell, int rarity, bool isChoiceBrave = false);

        /// <summary>読み込み済みのレアリティのマテリアル</summary>
        Material GetRerityMaterial(bool isBattle, bool isSpell, int rarity, bool isChoiceBrave = false);

        /// <summary>カードのイラストのマテリアルの読み込み</summary>
        VfxBase LoadCardImageMaterial(int cardId, bool isAction, bool isEvolve);

        /// <summary>読み込み済みのカードのイラストのマテリアル</summary>
        Material GetCardImageMaterial(int cardId, bool isAction, bool isEvolve);

        /// <summary>カードのイラストのマテリアルの解放</summary>
        VfxBase UnloadCardImageMaterial(int cardId, bool isAction, bool isEvolve);

        /// <summary>チョイスブレイブカードのメッシュの読み込み</summary>
        VfxBase LoadChoiceBraveCardMesh();

        /// <summary>チョイスブレイブカードのメッシュ (isAlternate で裏面側)</summary>
        Mesh GetChoiceBraveCardMesh(bool isAlternate);
    }
}
