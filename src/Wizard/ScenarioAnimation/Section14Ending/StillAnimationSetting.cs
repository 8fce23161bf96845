using UnityEngine;

namespace Wizard.ScenarioAnimation.Section14Ending
{
    /// <summary>
    /// 全体設定.
    /// </summary>
    [System.Serializable]
    public class CommonParameter
    {
        /// <summary>
        /// 実装時の端末の縦横比.
        /// </summary>
        public Vector2 ImplementedScreenAspect;

        /// <summary>
        /// 実装時の静止絵のサイズ.
        /// </summary>
        public Vector2 ImplementedStillSize;

        /// <summary>
        /// 独自のz位置.
        /// </summary>
        public float PositionZ;

        /// <summary>
        /// 独自のz拡大率.
        /// </summary>
        public float ScaleZ;
    }

    /// <summary>
    /// 静止絵毎の設定.
    /// </summary>
    [System.Serializable]
    public class StillParameter
    {
        /// <summary>
        /// 静止絵の名前.
        /// </summary>
        public string SpriteName;

        /// <summary>
        /// 開始時のトランスフォーム.
        /// </summary>
        public AnimationTransform BeginTransform;

        /// <summary>
        /// 終了時のトランスフォーム.
        /// </summary>
        public AnimationTransform EndTransform;

        /// <summary>
        /// 開始待機時間.
        /// </summary>
        public float BeginWaitTimeSec;

        /// <summary>
        /// 移動にかける時間.
        /// </summary>
        public float MoveTimeSec;

        /// <summary>
        /// 移動のイージングタイプ.
        /// </summary>
        public iTween.EaseType EaseType;
    }

    /// <summary>
    /// アニメーションのトランスフォーム情報.
    /// </summary>
    [System.Serializable]
    public class AnimationTransform
    {
        /// <summary>
        /// 座標.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// 回転.
        /// </summary>
        public Vector3 Rotation;

        /// <summary>
        /// 拡大率.
        /// </summary>
        public Vector2 Scale;
    }
}
