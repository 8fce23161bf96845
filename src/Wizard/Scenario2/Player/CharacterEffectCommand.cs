/*
 * Applies character effect settings from a script line. The constructor parses the arguments,
 * resolves the effect definition and whether it belongs to a still character, and registers an
 * EffectHandle. Execute creates or fetches the effect from the still or scenario effect manager
 * and applies each non-null argument through static helpers. There is no coroutine or CanExecute
 * override, so the effect is built synchronously inside Execute.
 */
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// キャラクター演出設定コマンドを実行する。
    /// </summary>
    public class CharacterEffectCommand : CommandBase
    {
        /// <summary>連動キャラクターを解除する指定</summary>
        private static readonly string FOLLOWEE_CHARA_UNSET = "-";
        /// <summary>キャラクター演出設定コマンド引数</summary>
        private readonly CharacterEffectCommandArgs _args;
        /// <summary>キャラクター演出定義データ</summary>
        private readonly CharacterEffectDefineData _defineData;
        /// <summary>キャラクター演出のプレファブ参照ハンドラー</summary>
        private readonly EffectHandle _handle;
        /// <summary>静止画かどうか</summary>
        private readonly bool _isStill;

        public CharacterEffectCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new CharacterEffectCommandArgs(parameter.CommandArgDict);

            // キャラクター演出定義取得
            _defineData = Player.MasterDataManager.IndividualParamMasterData.GetCharacterEffectDefineData(_args.DefineId, out _isStill);
            _handle = new EffectHandle(_defineData.FileName);

            // 共通
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
            ResourceHandles.Add(_handle);
        }

        public override void Execute(bool isSkip)
        {
            // In both branches the followee is set before the position, and the position helpers
            // then call CutPositionFollow after placing the effect.
            CharacterEffectBase effect = null;
            // キャラクター演出生成
            if (_isStill)
            {
                // Still effects come from StillCharacterEffectManager and use SetPosition. Other
                // effects come from CharacterEffectManager and use SetScenarioPosition.
                effect = Player.ViewManager.SceneManager.StillCharacterEffectManager.CreateOrGetEffect(_defineData, _handle.GetPrefab());
                // 連動キャラクター
                SetFolloweeCharacter(effect, _args.FolloweeCharacterId);
                // 位置
                SetPosition(effect, _args.PositionX, _args.PositionY);
            }
            else
            {
                effect = Player.ViewManager.SceneManager.CharacterEffectManager.CreateOrGetEffect(_defineData, _handle.GetPrefab());
                // 連動キャラクター
                SetFolloweeCharacter(effect, _args.FolloweeCharacterId);
                // 位置
                SetScenarioPosition(effect, _args.PositionX, _args.PositionY);
            }

            // 状態
            SetActive(isSkip, effect, _args.IsActive);
            // 見え方
            SetVisible(effect, _args.IsVisible);
            // 向き
            SetHorizontalDirection(effect, _args.IsHorizontalDirectionDefault);
            // 拡縮
            SetScale(effect, _args.Scale);
            // 表示順
            SetSotringLayer(effect, _args.SortingLayerIndex, SortingLayerName.GetCharacterLayer);
        }

        /// <summary>
        /// 状態を設定
        /// </summary>
        private static void SetActive(bool isSkip, CharacterEffectBase effect, bool? isActive)
        {
            // Skipping treats the two states differently. True affects only looping effects, which
            // are activated, stopped and restarted at their loop part, and a non-looping effect is
            // left as it is. False deactivates the GameObject directly instead of calling
            // SetCustomizedActive.
            if (isActive == null) return;

            // スキップ
            if (isSkip)
            {
                if (isActive.Value)
                {
                    // ループアニメーションを持つ場合にはループアニメーションを流します。
                    if (effect.IsLoop)
                    {
                        effect.SetCustomizedActive(true);
                        effect.Stop();
                        effect.PlayOnlyLoopPart();
                    }
                }
                else
                {
                    // 消す
                    effect.gameObject.SetActive(false);
                }
            }
            else
            {
                // Without skip, the flag goes through SetCustomizedActive in both directions.
                effect.SetCustomizedActive(isActive.Value);
            }
        }

        /// <summary>
        /// 見え方を設定
        /// </summary>
        private static void SetVisible(CharacterEffectBase effect, bool? isVisible)
        {
            if (isVisible == null) return;
            effect.SetVisible(isVisible.Value);
        }

        /// <summary>
        /// 位置を設定
        /// </summary>
        private static void SetPosition(CharacterEffectBase effect, float? x, float? y)
        {
            // As with characters, this returns only when both axes are absent, and a single null
            // axis is passed through.
            if (x == null && y == null) return;
            effect.SetPosition(x, y);
            // Each explicit position, direction or sorting layer is followed by its matching
            // Cut...Follow call; scale and visibility have none.
            effect.CutPositionFollow();
        }

        /// <summary>
        /// 立ち絵ではないキャラクター演出の位置を設定
        /// </summary>
        private static void SetScenarioPosition(CharacterEffectBase effect, float? x, float? y)
        {
            if (x == null && y == null) return;
            effect.SetScenarioPosition(x, y);
            effect.CutPositionFollow();
        }

        /// <summary>
        /// 向きを設定
        /// </summary>
        private static void SetHorizontalDirection(CharacterEffectBase effect, bool? isDefaultDir)
        {
            // 向きの設定はスキップ対象ではない
            if (isDefaultDir == null) return;
            effect.SetHorizontalDirection(isDefaultDir.Value);
            effect.CutHorizontalDirectionFollow();
        }

        /// <summary>
        /// 拡縮を設定
        /// </summary>
        private static void SetScale(CharacterEffectBase effect, float? scale)
        {
            // Scale has no skip variant here and is applied the same way whether or not isSkip is
            // set.
            if (scale == null) return;
            effect.SetScale(scale.Value);
        }

        /// <summary>
        /// 表示順を設定
        /// </summary>
        private static void SetSotringLayer(CharacterEffectBase effect, int? layerIndex, System.Func<int, string> layerNameGetFunc)
        {
            // The layer name comes from the function Execute passes,
            // SortingLayerName.GetCharacterLayer, the same lookup used for characters.
            if (layerIndex == null) return;

            // Unityの仕様でsortingLayerを設定する際にはレイヤー名を使う必要がある
            var sortingLayer = layerNameGetFunc.Invoke(layerIndex.Value);
            effect.SetSortingLayer(sortingLayer);
            effect.CutSortingLayerFollow();

        }

        /// <summary>
        /// 連動キャラクターを設定
        /// </summary>
        private static void SetFolloweeCharacter(CharacterEffectBase effect, string charaId)
        {
            if (charaId == null) return;
            effect.SetFolloweeCharacter(charaId == FOLLOWEE_CHARA_UNSET ? null : charaId);
        }
    }
}
