namespace Wizard.Battle.View.Vfx
{
    // 再生開始→再生終了待機→破棄 という流れを管理する
    public interface IEffectVfx
    {
        // Effectの再生が終了しているか
        bool IsEffectEnd { get; }

        // 不要になったが破棄されていないEffectを削除する
        void RemoveCheck();

        // Effectを破棄する
        void DestroyEffect();

        // Effectを毎フレーム更新する
        void UpdateEffect();
    }
}
