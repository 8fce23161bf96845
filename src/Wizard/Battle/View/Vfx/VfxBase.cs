using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 演出の基底クラス
    /// VfxMgr (またはそれを包むプレイヤー) が Play を一度呼び、その後 IsEnd になるまで毎フレーム Update を呼ぶ。
    /// </summary>
    public class VfxBase
    {
        /// <summary>
        /// 演出が終了しているか。派生クラスは終了時に true を設定するか、独自の判定で上書きする。
        /// </summary>
        public virtual bool IsEnd { get; protected set; }

        /// <summary>
        /// Play が呼ばれたか
        /// </summary>
        public bool IsPlayed { get; private set; }

        /// <summary>
        /// Play されてからの経過時間 (Update の dt の合計)
        /// </summary>
        public float ElapsedTime { get; private set; }

        /// <summary>
        /// 再生中の演出名 (デバッグ・ログ用)
        /// </summary>
        public virtual string CurrentVfxName
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// 再生開始
        /// </summary>
        public virtual void Play()
        {
            IsPlayed = true;
        }

        /// <summary>
        /// 毎フレームの更新
        /// </summary>
        /// <param name="dt">前フレームからの経過時間</param>
        /// <param name="effectVfxList">再生後に破棄を待つエフェクトの一覧</param>
        public virtual void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            ElapsedTime += dt;
        }

        /// <summary>
        /// 再生の中止。まだ再生していない演出は何もしない演出に置き換え、再生中の演出はそのまま終わらせる。
        /// </summary>
        /// <returns>中止後に代わりに置く演出</returns>
        public virtual VfxBase Cancel()
        {
            if (IsPlayed || IsEnd)
            {
                return this;
            }
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 有効な演出か (空の演出は登録・再生を省かれる)
        /// </summary>
        public virtual bool IsVfxNonEmpty()
        {
            return true;
        }

        /// <summary>
        /// 含まれている演出の型名の一覧
        /// </summary>
        public virtual List<string> GetVfxNames()
        {
            return new List<string> { GetType().ToString() };
        }
    }
}
