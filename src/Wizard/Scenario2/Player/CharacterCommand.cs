/*
 * Drives one character, either a still or a scenario character, from a script line. The
 * constructor parses the arguments, resolves the definition and whether it is a still, registers a
 * CharacterHandle, and sets OnLoadResource to start a coroutine. That coroutine creates or fetches
 * the character from the matching manager and stores it one frame later. CanExecute stays false
 * until then. Execute applies each present argument through static helpers that skip null values;
 * the skin and motion meant for the end of the voice are deferred to the next end-of-voice event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// キャラクター設定コマンドを実行する。
    /// </summary>
    public class CharacterCommand : CommandBase
    {
        /// <summary>キャラクター設定コマンド引数</summary>
        private readonly CharacterCommandArgs _args;
        /// <summary>キャラクター定義データ</summary>
        private readonly CharacterDefineData _defineData;
        /// <summary>キャラクターのプレファブ参照ハンドラー</summary>
        private readonly CharacterHandle _handle;
        /// <summary>静止画かどうか</summary>
        private readonly bool _isStill;
        /// <summary>コマンドの対象になるキャラクター</summary>
        private CharacterBase _character;

        /// <summary>
        /// True only when the base allows it and the coroutine has stored the character, which
        /// happens at least one frame after the resource-load callback.
        /// </summary>
        public override bool CanExecute
        {
            get
            {
                return base.CanExecute && _character != null;
            }
        }

        public CharacterCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new CharacterCommandArgs(parameter.CommandArgDict);

            // キャラクター定義取得
            _defineData = Player.MasterDataManager.IndividualParamMasterData.GetCharacterDefineData(_args.DefineId, out _isStill);
            // The definition's file name becomes the prefab handle. _isStill, set by the out
            // parameter above, later chooses the manager and the position method.
            _handle = new CharacterHandle(_defineData.FileName);

            // 共通
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
            ResourceHandles.Add(_handle);
            // The character needs the loaded prefab, so creation is deferred to this callback and
            // run as a coroutine on the player's MonoBehaviour.
            OnLoadResource = () =>
            {
                Player.MonoBehaviour.StartCoroutine(CreateOrGetCharacterCoroutine());
            };
        }

        /// <summary>
        /// キャラクターの生成、または取得の継続処理
        /// </summary>
        private IEnumerator CreateOrGetCharacterCoroutine()
        {
            // Still and scenario characters live in separate managers, and both receive the
            // definition and the loaded prefab.
            CharacterBase chara;

            // キャラクター生成
            if (_isStill)
            {
                var stillCharacterManager = Player.ViewManager.SceneManager.StillCharacterManager;
                chara = stillCharacterManager.CreateOrGetCharacter(_defineData, _handle.GetPrefab());
            }
            else
            {
                var characterManager = Player.ViewManager.SceneManager.CharacterManager;
                chara = characterManager.CreateOrGetCharacter(_defineData, _handle.GetPrefab());
            }

            // 生成した最初の１フレームは位置が(0, 0)なのでこのフレームでの設定は行わない
            yield return null;

            // Assigned only after the one-frame wait, so CanExecute becomes true no earlier than
            // the frame after creation.
            _character = chara;
        }

        /// <summary>
        /// Expects CanExecute to be true, because every helper dereferences _character without a
        /// null check. Settings are applied in a fixed order: position, active state, direction,
        /// scale, sorting layer, skin, then motion.
        /// </summary>
        public override void Execute(bool isSkip)
        {
            // 位置
            if (_isStill)
            {
                // Still characters use SetPosition and other characters use SetScenarioPosition.
                // Both pass the nullable X and Y through and do nothing only when both are null.
                SetPosition(isSkip, _character, _args.PositionX, _args.PositionY);
            }
            else
            {
                SetScenarioPosition(isSkip, _character, _args.PositionX, _args.PositionY);
            }

            // 状態
            SetActive(_character, _args.IsActive);
            // 向き
            SetHorizontalDirection(_character, _args.IsHorizontalDirectionDefault);
            // 拡縮
            SetScale(isSkip, _character, _args.Scale);
            // 表示順
            SetSotringLayer(_character, _args.SortingLayerIndex, SortingLayerName.GetCharacterLayer);
            // 現在のモーション状態
            SetSkin(_character, _args.Skin);
            SetMotion(isSkip, _character, _args.Motion);

            var viewManager = Player.ViewManager;
            // 次のセリフ再生終了のタイミングで現在のモーション状態
            SetSkinOnEndVoice(viewManager, _character, _args.SkinOnEndVoice);
            // The end-of-voice handlers capture isSkip as it is now. The deferred motion therefore
            // uses this call's skip mode, not the one in effect when the voice ends.
            SetMotionOnEndVoice(isSkip, viewManager, _character, _args.MotionOnEndVoice);
        }

        /// <summary>
        /// 状態を設定
        /// </summary>
        private static void SetActive(CharacterBase chara, bool? isActive)
        {
            if (isActive == null) return;
            chara.gameObject.SetActive(isActive.Value);
        }

        /// <summary>
        /// 位置を設定
        /// </summary>
        private static void SetPosition(bool isSkip, CharacterBase chara, float? x, float? y)
        {
            // Returns only when both coordinates are missing. If one is given, the other is passed
            // on as null.
            if (x == null && y == null) return;

            // スキップ中の場合は移動アニメなどを行わずに一瞬で処理
            if (isSkip)
            {
                chara.SetPositionForSkip(x, y);
            }
            else
            {
                chara.SetPosition(x, y);
            }
        }

        /// <summary>
        /// 立ち絵ではないキャラクターの位置を設定
        /// </summary>
        private static void SetScenarioPosition(bool isSkip, CharacterBase chara, float? x, float? y)
        {
            if (x == null && y == null) return;

            // スキップ中の場合は移動アニメなどを行わずに一瞬で処理
            if (isSkip)
            {
                chara.SetScenarioPositionForSkip(x, y);
            }
            else
            {
                chara.SetScenarioPosition(x, y);
            }
        }

        /// <summary>
        /// 向きを設定
        /// </summary>
        private static void SetHorizontalDirection(CharacterBase chara, bool? isDefaultDir)
        {
            // 向きの設定はスキップ対象ではない
            if (isDefaultDir == null) return;
            chara.SetHorizontalDirection(isDefaultDir.Value);
        }

        /// <summary>
        /// 拡縮を設定
        /// </summary>
        private static void SetScale(bool isSkip, CharacterBase chara, float? scale)
        {
            // Scale is null both when key 8 was absent and when it failed to parse, and in either
            // case nothing changes.
            if (scale == null) return;

            // スキップ中の場合は移動アニメなどを行わずに一瞬で処理
            if (isSkip)
            {
                chara.SetScaleForSkip(scale.Value);
            }
            else
            {
                chara.SetScale(scale.Value);
            }
        }

        /// <summary>
        /// 表示順を設定
        /// </summary>
        private static void SetSotringLayer(CharacterBase chara, int? layerIndex, System.Func<int, string> layerNameGetFunc)
        {
            if (layerIndex == null) return;

            // Unityの仕様でsortingLayerを設定する際にはレイヤー名を使う必要がある
            var sortingLayer = layerNameGetFunc.Invoke(layerIndex.Value);
            // The name comes from the function Execute passes, SortingLayerName.GetCharacterLayer.
            chara.SetSortingLayer(sortingLayer);
        }

        /// <summary>
        /// 現在のスキン状態を設定
        /// </summary>
        private static void SetSkin(CharacterBase chara, string skin)
        {
            if (skin == null) return;
            chara.SetSkin(skin);
        }

        /// <summary>
        /// 現在のモーションを設定
        /// </summary>
        private static void SetMotion(bool isSkip, CharacterBase chara, string motion)
        {
            if (motion == null) return;

            // スキップ中の場合はスキップ用の設定を行う
            if (isSkip)
            {
                chara.SetMotionForSkip(motion);
            }
            else
            {
                chara.SetMotion(motion);
            }
        }

        /// <summary>
        /// 次のセリフ再生終了のタイミングで現在のスキン状態を設定
        /// </summary>
        private static void SetSkinOnEndVoice(ViewManager viewManager, CharacterBase chara, string skin)
        {
            if (skin == null) return;
            // Adds a handler to OnEndVoice_OnlyOneCycle that captures this character and skin. The
            // skin change waits until that event is raised instead of applying now.
            viewManager.OnEndVoice_OnlyOneCycle += () => SetSkin(chara, skin);
        }

        /// <summary>
        /// 次のセリフ再生終了のタイミングで現在のモーション状態を設定
        /// </summary>
        private static void SetMotionOnEndVoice(bool isSkip, ViewManager viewManager, CharacterBase chara, string motion)
        {
            if (motion == null) return;
            // Defers the motion the same way. The lambda calls SetMotion, which picks the skip or
            // normal variant from the captured isSkip.
            viewManager.OnEndVoice_OnlyOneCycle += () => SetMotion(isSkip, chara, motion);
        }
    }
}
