/*
 * Wraps one character object whose visuals are a Spine skeleton driven by an Animator. It keeps
 * the logical position, offset, layer, direction, scale and face that scenario commands set.
 * Position changes are not applied at once: they are written to the transform at the end of the
 * frame by a coroutine run on the ScenarioUI. After that write, listeners registered in the three
 * callbacks are notified, which lets dependants such as effects follow the character.
 */
using Cute;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using ScenarioFormat = Wizard.ScenarioFormat;

namespace Wizard.ScenarioData
{
    public class CharaData
    {
        /// <summary>
        /// Face names mark the non-speaking and speaking variants with these suffixes, and
        /// SetSpeakFace swaps one for the other.
        /// </summary>
        const string NOT_SPEAK_FACE_KEYWORD = "_01";
        const string SPEAK_FACE_KEYWORD = "_02";
        const string SPEAK_BOOL_KEYWORD = "SPEAK";
        const string NONE_MOTION_NAME = "NONE";

        private readonly ScenarioUI _scenarioUI;
        private readonly GameObject _gameObj;
        private float _posX;
        private float _posY;
        private float _posZ;
        private float _posOffsetX;
        private float _posOffsetY;
        private float _posOffsetZ;
        private bool _isStill;
        private ScenarioFormat.DIR _dir;
        public ScenarioFormat.CHARA_LAYER Layer { get; private set; }
        public string Face { get; private set; }
        public bool IsSpeakFace { get; private set; }
        public string Group { get; private set; }

        public Action<CharaData> OnChangePosCallback { get; set; }
        public Action<CharaData> OnChangeLayerCallback { get; set; }
        public Action<CharaData> OnChangeDirCallback { get; set; }

        private float _scale = 1f;

        private SkeletonMecanim _skeletonMecanim;
        private Animator _animator;
        private MeshRenderer _meshRenderer;

        public CharaData(ScenarioUI scenarioUI, string id, GameObject gameObj, string group)
        {
            _scenarioUI = scenarioUI;
            _gameObj = gameObj;
            Group = group;

            var transform = _gameObj.transform;
            _skeletonMecanim = transform.GetComponentInChildren<SkeletonMecanim>();
            _animator = transform.GetComponentInChildren<Animator>();
            // The MeshRenderer is taken from the object that holds the SkeletonMecanim, so
            // sorting-layer changes affect the skeleton's renderer.
            _meshRenderer = _skeletonMecanim.gameObject.GetComponent<MeshRenderer>();

            _animator.SetTrigger(NONE_MOTION_NAME);

            // The forced call stores (0, 0, 0) and schedules the first transform update for the
            // end of the frame.
            SetPos(0, 0, 0, true);
            // Layer starts as 中間 without writing the renderer's sorting layer, and SetLayer only
            // writes it when the value differs from this one.
            Layer = ScenarioFormat.CHARA_LAYER.中間;
        }

        public void SetActive(bool active)
        {
            _gameObj.SetActive(active);
        }

        /// <summary>
        /// A null axis keeps its stored value. isForce writes all three axes and schedules an
        /// update even when nothing changed.
        /// </summary>
        public void SetPos(float? x, float? y, float? z, bool isForce = false)
        {
            bool isChange = false;
            if (isForce || (x != null && x != _posX)) { _posX = (float)x; isChange = true; }
            if (isForce || (y != null && y != _posY)) { _posY = (float)y; isChange = true; }
            if (isForce || (z != null && z != _posZ)) { _posZ = (float)z; isChange = true; }
            if (isChange) UpdatePosAtEndOfFrame();
        }

        public void SetPosOffset(float? offsetX, float? offsetY, float? offsetZ)
        {
            bool isChange = false;
            if (offsetX != null && offsetX != _posOffsetX) { _posOffsetX = (float)offsetX; isChange = true; }
            if (offsetY != null && offsetY != _posOffsetY) { _posOffsetY = (float)offsetY; isChange = true; }
            if (offsetZ != null && offsetZ != _posOffsetZ) { _posOffsetZ = (float)offsetZ; isChange = true; }
            // Offsets are added after the absolute conversion in UpdatePos, so they are
            // world-space shifts.
            if (isChange) UpdatePosAtEndOfFrame();
        }

        void UpdatePosAtEndOfFrame()
        {
            // Every change starts its own coroutine. Several changes in one frame therefore each
            // end up applying the latest stored values.
            _scenarioUI.StartCoroutine(UpdatePosAtEndOfFrameCoroutine());
        }

        IEnumerator UpdatePosAtEndOfFrameCoroutine()
        {
            yield return new WaitForEndOfFrame();
            UpdatePos();
        }

        public void UpdatePos()
        {
            // The transform position is the converted logical position plus the offset. For
            // example, a converted (1, 2, 0) with offset (0, 0.5, 0) gives (1, 2.5, 0).
            Vector3 pos = _scenarioUI.ConvAbsolutePos(_posX, _posY, _posZ);
            pos.x += _posOffsetX;
            pos.y += _posOffsetY;
            pos.z += _posOffsetZ;
            _gameObj.transform.position = pos;

            AdjustStillPos();
            // Listeners run only after the transform holds the final position, including the still
            // adjustment.
            OnChangePosCallback.Call(this);
        }

        public void SetLayer(ScenarioFormat.CHARA_LAYER layer)
        {
            if (Layer == layer) return;
            Layer = layer;
            // The sorting layer name comes from ScenarioFormat, so layer order is decided there
            // rather than here.
            _meshRenderer.sortingLayerName = ScenarioFormat.GetCharaSortingLayerName(Layer);
            OnChangeLayerCallback.Call(this);
        }

        public void SetDir(ScenarioFormat.DIR dir)
        {
            if (_dir == dir) return;
            _dir = dir;

            var transform = _gameObj.transform;
            var scale = transform.localScale;
            // The object is mirrored by negating the x scale on every direction change. Each
            // change toggles it, for example 1 to -1 and back to 1.
            scale.x *= -1;
            transform.localScale = scale;

            OnChangeDirCallback.Call(this);
        }

        public void SetScale(float scale)
        {
            if (_scale == scale) return;
            var transform = _gameObj.transform;
            var localScale = transform.localScale;
            // The scale is applied as a ratio to the previous scale, which keeps any mirroring
            // sign on x. For example, going from 2 to 1 multiplies x and y by 0.5, while z is left
            // alone.
            var ratio = scale / _scale;
            localScale.x *= ratio;
            localScale.y *= ratio;
            transform.localScale = localScale;
            _scale = scale;
        }

        public Vector3 GetPos()
        {
            return _gameObj.transform.position;
        }

        public bool IsDirNormal()
        {
            return _dir == ScenarioFormat.DIR.通常;
        }

        public void SetFace(string face)
        {
            Face = face;
            // A face counts as speaking when its name contains "_02". The Animator's SPEAK bool
            // and the Spine skin both follow the new face.
            IsSpeakFace = face.Contains(SPEAK_FACE_KEYWORD);
            _animator.SetBool(SPEAK_BOOL_KEYWORD, IsSpeakFace);
            _skeletonMecanim.skeleton.SetSkin(ConvertSpineFaceKey(Face));
            // Slots are reset to the setup pose so that attachments from the previous skin do not
            // remain visible.
            _skeletonMecanim.skeleton.SetSlotsToSetupPose();
        }

        string ConvertSpineFaceKey(string face)
        {
            // The skin name is the first three characters of the face, so a face such as "abc_02"
            // selects skin "abc". The face must have at least three characters.
            return face.Substring(0, 3);
        }

        public void SetSpeakFace(bool isSpeakFace)
        {
            if (IsSpeakFace == isSpeakFace) return;

            // The current face's suffix is swapped, for example "abc_01" becomes "abc_02" when
            // speaking starts.
            SetFace(isSpeakFace ?
                Face.Replace(NOT_SPEAK_FACE_KEYWORD, SPEAK_FACE_KEYWORD) :
                Face.Replace(SPEAK_FACE_KEYWORD, NOT_SPEAK_FACE_KEYWORD));
        }

        public void SetMotion(string motion)
        {
            _animator.SetTrigger(motion);
        }

        public void SetMotionOnSkip(string motion)
        {
            // Play followed by Update(0) puts the Animator into the named state in this same
            // frame, instead of waiting for a trigger transition.
            _animator.Play(motion);
            _animator.Update(0f);
        }

        public void SetIsStill(bool isStill)
        {
            _isStill = isStill;
            // Here the position is applied immediately rather than at the end of the frame, so
            // that toggling the still mode takes effect at once.
            UpdatePos();
        }

        private void AdjustStillPos()
        {
            if (_isStill)
            {
                var pos = _gameObj.transform.position;
                // The first child's world y is subtracted from the root's y. For example, a root
                // at y 5 whose first child is at world y 3 ends at y 2.
                pos.y -= _gameObj.transform.GetChild(0).position.y;
                _gameObj.transform.position = pos;
            }
        }

        public void ClearCallback()
        {
            OnChangePosCallback = null;
            OnChangeLayerCallback = null;
            OnChangeDirCallback = null;
        }
    }
}
