/*
 * Owns the scenario scene's managers for background, shake, staging, environment effects,
 * characters, still characters, their effects, 3D effects and fade. Init sets them up and wires
 * character events so that effects following a character copy its position, direction and sorting
 * layer. Update rescales the background, environment effects and still characters whenever the
 * screen aspect changes. The player calls ManualUpdate each frame and the Process methods around
 * command execution and skipping. On each message, the speaker is moved in front of the rest of
 * its group.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class SceneManager : MonoBehaviour
    {
        [SerializeField]
        BackgroundManager _backgroundManager = default!;

        [SerializeField]
        BackgroundShakeManager _backgroundShakeManager = default!;

        [SerializeField]
        BackgroundStagingManager _backgroundStagingManager = default!;

        [SerializeField]
        EnvironmentEffectManager _environmentEffectManager = default!;

        [SerializeField]
        CharacterManager _characterManager = default!;

        [SerializeField]
        CharacterEffectManager _characterEffectManager = default!;

        [SerializeField]
        StillCharacterManager _stillCharacterManager = default!;

        [SerializeField]
        StillCharacterEffectManager _stillCharacterEffectManager = default!;

        [SerializeField]
        _3dEffectManager __3dEffectManager = default!;

        [SerializeField]
        Fade _fade = default!;

        /// <summary>
        /// Last aspect used for scaling; Init resets it to 0 so the next Update always
        /// recalculates.
        /// </summary>
        float _screenAspect;
        /// <summary>
        /// Set by Init and multiplied into every background scale.
        /// </summary>
        float _masterBackgroundScale;

        public BackgroundManager BackgroundManager => _backgroundManager;
        public BackgroundShakeManager BackgroundShakeManager => _backgroundShakeManager;
        public BackgroundStagingManager BackgroundStagingManager => _backgroundStagingManager;
        public EnvironmentEffectManager EnvironmentEffectManager => _environmentEffectManager;
        public CharacterManager CharacterManager => _characterManager;
        public StillCharacterManager StillCharacterManager => _stillCharacterManager;
        public CharacterEffectManager CharacterEffectManager => _characterEffectManager;
        public StillCharacterEffectManager StillCharacterEffectManager => _stillCharacterEffectManager;
        public _3dEffectManager _3dEffectManager => __3dEffectManager;
        public Fade Fade => _fade;
        /// <summary>
        /// Builds a new array of normal and still characters on every read.
        /// </summary>
        public IReadOnlyList<CharacterBase> CharacterBases => CharactersEnumerable.ToArray();
        IEnumerable<CharacterBase> CharactersEnumerable => _characterManager.CharacterBases.Concat(_stillCharacterManager.CharacterBases);
        IEnumerable<CharacterEffectBase> CharacterEffectsEnumerable => _characterEffectManager.EffectBases.Concat(_stillCharacterEffectManager.EffectBases);

        void Update()
        {
            AdjustObjectScaleToScreen();
        }

        void AdjustObjectScaleToScreen()
        {
            // For example, a 1920 by 1080 screen gives about 1.78.
            float screenAspect = (float)Screen.width / Screen.height;

            // Scales are recomputed only when the aspect changes, not every frame.
            if (_screenAspect != screenAspect)
            {
                _screenAspect = screenAspect;

                // Environment effects get the same scale as the background so they stay matched to
                // it.
                float backgroundScale = _backgroundManager.CalculateScreenDependentScale(screenAspect) * _masterBackgroundScale;
                _backgroundManager.SetScreenDependentScale(backgroundScale);
                _environmentEffectManager.SetScreenDependentScale(backgroundScale);

                // Still character effects use the still character scale, not the background one.
                float stillCharacterScale = _stillCharacterManager.CalculateScreenDependentScale(screenAspect);
                _stillCharacterManager.SetScreenDependentScale(stillCharacterScale);
                _stillCharacterEffectManager.SetScreenDependentScale(stillCharacterScale);
            }
        }

        public void Init(float masterBackgourndScale, SeManager seManager)
        {
            _masterBackgroundScale = masterBackgourndScale;

            _backgroundManager.Init();
            _backgroundShakeManager.Init();
            // The staging manager receives the background and environment managers and the sound
            // manager.
            _backgroundStagingManager.Init(_backgroundManager, _environmentEffectManager, seManager);
            _environmentEffectManager.Init();
            _characterManager.Init();
            _characterEffectManager.Init();
            _stillCharacterManager.Init();
            _stillCharacterEffectManager.Init();
            __3dEffectManager.Init();

            // Forces the aspect check in the next Update to rescale, since no real aspect is 0.
            _screenAspect = 0;
            SetCallback();
        }

        void SetCallback()
        {
            _backgroundManager.OnChangeBackground += (imageName) =>
            {
                _backgroundStagingManager.OnChangeBackground(imageName);
            };

            // Normal and still characters share the same handlers, so an effect can follow either
            // kind of character.
            _characterManager.OnChangePosition += OnChangeCharacterPosition;
            _characterManager.OnChangeHorizontalDirection += OnChangeCharacterHorizontalDirection;
            _characterManager.OnChangeSortingLayer += OnChangeCharacterSortingLayer;
            _characterEffectManager.OnChangeFollowee += OnChangeCharacterEffectFollowee;

            _stillCharacterManager.OnChangePosition += OnChangeCharacterPosition;
            _stillCharacterManager.OnChangeHorizontalDirection += OnChangeCharacterHorizontalDirection;
            _stillCharacterManager.OnChangeSortingLayer += OnChangeCharacterSortingLayer;
            _stillCharacterEffectManager.OnChangeFollowee += OnChangeCharacterEffectFollowee;
        }

        /// <summary>
        /// Copies the character's new position to every effect whose followee id is this character.
        /// </summary>
        void OnChangeCharacterPosition(CharacterBase character)
        {
            foreach (var effect in FindFollowerCharacterEffects(character.CharacterId))
            {
                effect.SetFolloweePosition(character.Position);
            }
        }

        void OnChangeCharacterHorizontalDirection(CharacterBase character)
        {
            foreach (var effect in FindFollowerCharacterEffects(character.CharacterId))
            {
                effect.SetFolloweeHorizontalDirection(character.IsHorizontalDirectionDefault);
            }
        }

        void OnChangeCharacterSortingLayer(CharacterBase character)
        {
            foreach (var effect in FindFollowerCharacterEffects(character.CharacterId))
            {
                effect.SetFolloweeSortingLayer(character.SortingLayerName);
            }
        }

        /// <summary>
        /// When an effect switches followee, it receives that character's current position,
        /// direction and sorting layer; if no character has that id, the effect is left as it is.
        /// </summary>
        void OnChangeCharacterEffectFollowee(CharacterEffectBase effect)
        {
            var followeeCharacter = FindCharacter(effect.FolloweeCharacterId);
            if (followeeCharacter != null)
            {
                effect.SetFolloweePosition(followeeCharacter.Position);
                effect.SetFolloweeHorizontalDirection(followeeCharacter.IsHorizontalDirectionDefault);
                effect.SetFolloweeSortingLayer(followeeCharacter.SortingLayerName);
            }
        }

        CharacterBase? FindCharacter(string characterId)
        {
            // Searches normal and still characters together; SingleOrDefault throws if two of them
            // share an id, so ids must be unique across both managers.
            return CharactersEnumerable.SingleOrDefault(x => x.CharacterId == characterId);
        }

        public CharacterBase[] FindCharacters(Func<CharacterBase, bool> predicate)
        {
            return CharactersEnumerable.Where(x => predicate.Invoke(x)).ToArray();
        }

        CharacterEffectBase[] FindCharacterEffects(Func<CharacterEffectBase, bool> predicate)
        {
            return CharacterEffectsEnumerable.Where(x => predicate.Invoke(x)).ToArray();
        }

        CharacterEffectBase[] FindFollowerCharacterEffects(string characterId)
        {
            return FindCharacterEffects(x => x.FolloweeCharacterId == characterId);
        }

        /// <summary>
        /// Applies the layer to environment effects, characters and their effects; background
        /// objects are left alone.
        /// </summary>
        public void SetFrontLayer(int layer)
        {
            _environmentEffectManager.SetNonBackgroundLayer(layer);
            _characterManager.SetLayer(layer);
            _characterEffectManager.SetLayer(layer);
            _stillCharacterManager.SetLayer(layer);
            _stillCharacterEffectManager.SetLayer(layer);
        }

        /// <summary>
        /// フレーム毎に手動で行うアップデート処理
        /// </summary>
        public void ManualUpdate()
        {
            _backgroundManager.ManualUpdate();
            UpdateCharacters();
        }

        /// <summary>
        /// シナリオ用コマンド受信前に行う処理
        /// </summary>
        public void ProcessBeforeCommandExecution()
        {
            _backgroundShakeManager.Stop();
        }

        /// <summary>
        /// シナリオ用コマンド実行後に行う処理
        /// </summary>
        public void ProcessAfterCommandExecution(IReadOnlyList<ICommand> commands)
        {
            UpdateCharacterSortingLayer(commands);
        }

        /// <summary>
        /// ログ再生前に行う処理
        /// </summary>
        public void ProcessBeforeSkip()
        {
            StopNonLoopCharacterEffects();
        }

        void UpdateCharacters()
        {
            foreach (CharacterBase characterBase in CharactersEnumerable)
            {
                characterBase.ManualUpdate();
            }
        }

        /// <summary>
        /// メッセージのキャラクターに応じて、同じグループのキャラクターのレイヤーを切り替える
        /// </summary>
        void UpdateCharacterSortingLayer(IReadOnlyList<ICommand> commands)
        {
            // Uses the first non-null message character id; for commands with ids null and "c1",
            // "c1" is used. With none, layers stay unchanged.
            string messageCharacterId = commands.Select(x => x.MessageCharacterId).FirstOrDefault(x => x != null);
            if (messageCharacterId == null)
            {
                return;
            }
            var messageCharacter = FindCharacter(messageCharacterId);
            if (messageCharacter == null)
            {
                return;
            }

            var groupId = messageCharacter.GroupId;
            // The group includes the speaker, which goes to the front layer while every other
            // member goes to the back; characters outside the group are not touched.
            var characters = FindCharacters(x => x.GroupId == groupId);
            foreach (var character in characters)
            {
                string sortingLayer = character.CharacterId == messageCharacterId
                    ? SortingLayerName.CHARACTER_FRONT_LAYER
                    : SortingLayerName.CHARACTER_BACK_LAYER;
                character.SetSortingLayer(sortingLayer);
            }
        }

        void StopNonLoopCharacterEffects()
        {
            // Only active effects that do not loop are stopped; looping ones keep running through
            // the skip.
            var effects = FindCharacterEffects(x => x.gameObject.activeSelf && !x.IsLoop);
            foreach (var effect in effects)
            {
                effect.Stop();
            }
        }
    }
}
