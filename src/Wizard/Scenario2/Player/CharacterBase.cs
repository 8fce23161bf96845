/*
 * Keeps one character's position, facing, scale, sorting layer and mouth state, with the spine
 * content doing the drawing. Init must come first, because it creates the content and the
 * CharacterSpine that the layer, skin, motion and mouth calls use. An owner has to call
 * ManualUpdate every frame, or started moves and scale changes stay frozen. An elapsed value of -1
 * means no tween is running. Scenario coordinates are remembered between calls, so a command can
 * change one axis and keep the other.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// A person on the scenario stage: a wrapper object holding the character's spine content.
    /// Moves and scale changes run over MOVE_TIME in ManualUpdate; the ForSkip variants set the end
    /// value at once. Position, direction and sorting layer changes are reported to the managers.
    /// </summary>
    public abstract class CharacterBase : MonoBehaviour
    {
        /// <summary>
        /// In seconds. With 0.3, a frame delta of 0.1 moves a tween a third of the way.
        /// </summary>
        private static readonly float MOVE_TIME = 0.3f;

        public event Action<CharacterBase> OnChangePosition;
        public event Action<CharacterBase> OnChangeHorizontalDirection;
        public event Action<CharacterBase> OnChangeSortingLayer;

        protected GameObject _content;

        private CharacterSpine _spine;

        /// <summary>
        /// Persists so that SetScenarioPosition(5, null) keeps the earlier y.
        /// </summary>
        private Vector2 _scenarioPosition = Vector2.zero;

        private Vector2 _moveFrom;
        private Vector2 _moveTo;
        private float _moveElapsed = -1f;

        private float _scale = 1f;
        private float _scaleFrom;
        private float _scaleTo;
        private float _scaleElapsed = -1f;

        /// <summary>
        /// Multiplied into every applied scale. For example, logical scale 2 with a screen scale of
        /// 0.5 gives a localScale of 1.
        /// </summary>
        private float _screenDependentScale = 1f;

        public abstract bool IsStill { get; }

        public string CharacterId { get; private set; }

        public string GroupId { get; private set; }

        public Vector2 Position => transform.localPosition;

        public bool IsHorizontalDirectionDefault { get; private set; } = true;

        public string SortingLayerName => _spine.SortingLayerName;

        /// <summary>
        /// True while the current skin has the talking mouth, until the voice ends.
        /// </summary>
        public bool IsTalker { get; private set; }

        public void Init(string characterId, string groupId, GameObject contentPrefab)
        {
            CharacterId = characterId;
            GroupId = groupId;

            _content = NGUITools.AddChild(gameObject, contentPrefab);
            _spine = new CharacterSpine(_content);

            // These defaults raise the direction and sorting layer events, which reach only
            // handlers subscribed before Init.
            SetHorizontalDirection(true);
            SetScaleForSkip(1f);
            SetSortingLayer(Wizard.Scenario2.Player.SortingLayerName.CHARACTER_BACK_LAYER);
            DerivedInit();
        }

        protected abstract void DerivedInit();

        public void SetLayer(int layer)
        {
            gameObject.SetLayer(layer, true);
        }

        public void SetScreenDependentScale(float scale)
        {
            _screenDependentScale = scale;
            // Reapplies the current logical scale so the new factor shows at once.
            ApplyScale(_scale);
        }

        public void SetPosition(float? x, float? y)
        {
            // A null axis keeps the current local coordinate. The move starts from wherever the
            // character is now, so a move already running is retargeted from midway.
            StartMove(ToLocal(x, y, transform.localPosition));
        }

        public void SetPositionForSkip(float? x, float? y)
        {
            // Stopping the running move first keeps the next ManualUpdate from lerping toward the
            // old target.
            _moveElapsed = -1f;
            ApplyPosition(ToLocal(x, y, transform.localPosition));
        }

        public void SetScenarioPosition(float? x, float? y)
        {
            StartMove(ScenarioSpace.ScenarioToLocalPoint(ToScenario(x, y)));
        }

        public void SetScenarioPositionForSkip(float? x, float? y)
        {
            _moveElapsed = -1f;
            ApplyPosition(ScenarioSpace.ScenarioToLocalPoint(ToScenario(x, y)));
        }

        private Vector2 ToScenario(float? x, float? y)
        {
            // This updates the stored scenario position even on the ForSkip path.
            if (x.HasValue) _scenarioPosition.x = x.Value;
            if (y.HasValue) _scenarioPosition.y = y.Value;
            return _scenarioPosition;
        }

        private static Vector2 ToLocal(float? x, float? y, Vector3 current)
        {
            return new Vector2(x ?? current.x, y ?? current.y);
        }

        private void StartMove(Vector2 to)
        {
            _moveFrom = transform.localPosition;
            _moveTo = to;
            _moveElapsed = 0f;
        }

        private void ApplyPosition(Vector2 position)
        {
            // Uses the local z of the world origin in the parent's space, whatever depth the
            // parent has.
            var z = transform.parent.InverseTransformPoint(Vector3.zero).z;
            transform.localPosition = new Vector3(position.x, position.y, z);
            OnChangePosition.Call(this);
        }

        public void SetHorizontalDirection(bool isDefaultDir)
        {
            IsHorizontalDirectionDefault = isDefaultDir;
            var angles = transform.localEulerAngles;
            // Facing is set with a yaw of 180 rather than a negative scale, so ApplyScale never
            // has to account for the direction.
            angles.y = isDefaultDir ? 0 : 180;
            transform.localEulerAngles = angles;
            OnChangeHorizontalDirection.Call(this);
        }

        public void SetScale(float scale)
        {
            // During a running tween, the start is the last interpolated scale.
            _scaleFrom = _scale;
            _scaleTo = scale;
            _scaleElapsed = 0f;
        }

        public void SetScaleForSkip(float scale)
        {
            _scaleElapsed = -1f;
            ApplyScale(scale);
        }

        private void ApplyScale(float scale)
        {
            _scale = scale;
            var total = _scale * _screenDependentScale;
            transform.localScale = new Vector3(total, total, 1f);
        }

        public void SetSortingLayer(string layerName)
        {
            _spine.SetSortingLayer(layerName);
            OnChangeSortingLayer.Call(this);
        }

        public void SetSkin(string skin)
        {
            _spine.SetSkin(skin);
            // Set again on every skin change, so a skin without the talking mouth clears it.
            IsTalker = CharacterSpine.IsTalkMouse(skin);
        }

        public void SetMotion(string motion)
        {
            _spine.SetMotion(motion);
        }

        public void SetMotionForSkip(string motion)
        {
            _spine.SetMotionForSkip(motion);
        }

        /// <summary>
        /// Lip sync: the mouth opens while the voice is heard.
        /// </summary>
        public void SetMouth(bool isTalking)
        {
            if (isTalking)
            {
                _spine.SetTalkMouth();
            }
            else
            {
                _spine.SetCloseMouth();
            }
        }

        public void FinishTalker()
        {
            IsTalker = false;
            _spine.SetCloseMouth();
        }

        public void ManualUpdate()
        {
            var deltaTime = Time.deltaTime;

            if (_moveElapsed >= 0f)
            {
                _moveElapsed += deltaTime;
                var rate = Mathf.Clamp01(_moveElapsed / MOVE_TIME);
                // For example, a move from (0,0) to (300,0) with a delta of 0.15 gives rate 0.5
                // and (150,0). On the next such frame the rate is 1 and the character reaches
                // (300,0).
                ApplyPosition(Vector2.Lerp(_moveFrom, _moveTo, rate));
                // The clamped final step is applied before stopping, so the exact target is always
                // set.
                if (rate >= 1f) _moveElapsed = -1f;
            }

            if (_scaleElapsed >= 0f)
            {
                _scaleElapsed += deltaTime;
                var rate = Mathf.Clamp01(_scaleElapsed / MOVE_TIME);
                ApplyScale(Mathf.Lerp(_scaleFrom, _scaleTo, rate));
                if (rate >= 1f) _scaleElapsed = -1f;
            }
        }
    }
}
