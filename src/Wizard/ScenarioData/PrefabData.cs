/*
 * Wraps one effect prefab made of particle systems. It keeps the effect's position, offset, layer
 * and direction, and can fade it out on hide. The effect can follow a CharaData: setting a follow
 * target copies that character's position, layer and direction, while an explicit SetPos, SetLayer
 * or SetDir detaches only that one aspect. How a position is computed depends on the prefab type.
 * Unlike CharaData, position changes are written to the transform immediately.
 */
using System.Linq;
using UnityEngine;
using ScenarioFormat = Wizard.ScenarioFormat;

namespace Wizard.ScenarioData
{
    public class PrefabData
    {
        private readonly ScenarioUI _scenarioUI;
        private readonly GameObject _gameObj;
        private readonly ScenarioFormat.PREFAB_TYPE _type = ScenarioFormat.PREFAB_TYPE.MAX;
        private readonly float _fadeoutTime;
        private float _posX;
        private float _posY;
        private float _posZ;
        private float _posOffsetX;
        private float _posOffsetY;
        private float _posOffsetZ;
        private ScenarioFormat.DIR _dir;
        private bool _isDidFadeout;

        public ScenarioFormat.CHARA_LAYER Layer { get; private set; }
        public CharaData PosFollowTargetChara { get; private set; }
        public CharaData LayerFollowTargetChara { get; private set; }
        public CharaData DirFollowTargetChara { get; private set; }
        public bool IsActive { get { return _gameObj.activeSelf; } }

        private readonly ParticleSystemRenderer[] _rendererList;
        private readonly ParticleSystem[] _particleSystems;
        public bool IsLoop { get; }

        private float _scale = 1f;

        public PrefabData(ScenarioUI scenarioUI, string id, GameObject gameObj, ScenarioFormat.PREFAB_TYPE type, float fadeoutTime)
        {
            _scenarioUI = scenarioUI;
            _gameObj = gameObj;
            _type = type;
            _fadeoutTime = fadeoutTime;

            var rootScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
            // The local scale is set to the reciprocal of the UI root's scale, for example 2 on
            // each axis when the root scale is 0.5.
            _gameObj.transform.localScale = new Vector3(1f / rootScale.x, 1f / rootScale.y, 1f / rootScale.z);

            // The effect starts hidden, and SetActive(true) shows it.
            _gameObj.SetActive(false);

            if (type == ScenarioFormat.PREFAB_TYPE.キャラエフェクト)
            {
                // Only character effects collect renderers, so SetLayer on other types only
                // records the layer.
                _rendererList = _gameObj.GetComponentsInChildren<ParticleSystemRenderer>(includeInactive: true);
            }

            SetPos(0, 0, 0, true);
            Layer = ScenarioFormat.CHARA_LAYER.中間;

            _particleSystems = _gameObj.GetComponentsInChildren<ParticleSystem>(includeInactive: true);
            // Particle systems are gathered while the object is inactive, so inactive children
            // are included.
            IsLoop = _particleSystems.Any(x => x.main.loop);
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                _gameObj.SetActive(true);
                // After a fade-out the object may still be at alpha 0, so alpha is reset to 1
                // instantly on reactivation.
                if (_isDidFadeout)
                {
                    iTween.FadeTo(_gameObj, 1, 0);
                    _isDidFadeout = false;
                }
            }
            else
            {
                // With a fade time, the object stays active while it fades to alpha 0. Completion
                // calls OnEndFadeoutPrefab on the scenario UI's root object, passing this object.
                // A fade time of zero or less hides the object at once instead.
                if (_fadeoutTime > 0)
                {
                    if (_gameObj.GetComponent<TweenColor>() == null)
                    {
                        _gameObj.AddComponent<TweenColor>();
                    }

                    iTween.FadeTo(_gameObj, iTween.Hash(
                        "alpha", 0f,
                        "time", _fadeoutTime,
                        "oncomplete", "OnEndFadeoutPrefab",
                        "oncompleteparams", _gameObj,
                        "oncompletetarget", _scenarioUI.GetRootObj()
                    ));

                    _isDidFadeout = true;
                }
                else
                {
                    _gameObj.SetActive(false);
                }
            }
        }

        public void SetVisibility(bool isOn)
        {
            if (_gameObj.GetComponent<TweenColor>() == null)
            {
                _gameObj.AddComponent<TweenColor>();
            }

            // A time of 0 makes the alpha change instant, so this toggles visibility without
            // changing the active state.
            iTween.FadeTo(_gameObj, isOn ? 1 : 0, 0);
        }

        public void SetPos(float? x, float? y, float? z, bool isForce = false)
        {
            // An explicit position ends position following, while layer and direction following
            // are kept.
            PosFollowTargetChara = null;

            bool isChange = false;
            if (isForce || (x != null && x != _posX)) { _posX = (float)x; isChange = true; }
            if (isForce || (y != null && y != _posY)) { _posY = (float)y; isChange = true; }
            if (isForce || (z != null && z != _posZ)) { _posZ = (float)z; isChange = true; }
            if (isChange) UpdatePos();
        }

        public void SetPosOffset(float? offsetX, float? offsetY, float? offsetZ)
        {
            bool isChange = false;
            if (offsetX != null && offsetX != _posOffsetX) { _posOffsetX = (float)offsetX; isChange = true; }
            if (offsetY != null && offsetY != _posOffsetY) { _posOffsetY = (float)offsetY; isChange = true; }
            if (offsetZ != null && offsetZ != _posOffsetZ) { _posOffsetZ = (float)offsetZ; isChange = true; }
            if (isChange) UpdatePos();
        }

        /// <summary>
        /// A followed character's world position replaces the type-specific calculation, and the
        /// offsets are added in both cases. Types other than the two handled below start from the
        /// origin.
        /// </summary>
        public void UpdatePos()
        {
            Vector3 pos = Vector3.zero;
            if (PosFollowTargetChara == null)
            {
                if (_type == ScenarioFormat.PREFAB_TYPE.キャラエフェクト)
                {
                    pos = _scenarioUI.ConvAbsolutePos(_posX, _posY, _posZ);
                    // The converted z is scaled by the UI root's z scale.
                    pos.z *= UIManager.GetInstance().UIManagerRoot.transform.localScale.z;
                }
                else if (_type == ScenarioFormat.PREFAB_TYPE.レイアウトエフェクト)
                {
                    pos.x = _posX;
                    // Layout effects use their raw coordinates, with y lowered by 0.0625.
                    pos.y = _posY + -0.0625f;
                    pos.z = _posZ;
                }
            }
            else
            {
                pos = PosFollowTargetChara.GetPos();
            }

            pos.x += _posOffsetX;
            pos.y += _posOffsetY;
            pos.z += _posOffsetZ;
            _gameObj.transform.position = pos;
        }

        public void SetDir(ScenarioFormat.DIR dir)
        {
            DirFollowTargetChara = null;
            SetDirCommon(dir);
        }

        void SetDirCommon(ScenarioFormat.DIR dir)
        {
            if (_dir == dir) return;
            _dir = dir;

            var transform = _gameObj.transform;
            Vector3 rot = Vector3.zero;
            // Direction is expressed as a y rotation of 0 or 180 degrees. Any other DIR value
            // leaves the rotation at zero.
            if (dir == ScenarioFormat.DIR.通常)
            {
                rot.y = 0f;
            }
            else if (dir == ScenarioFormat.DIR.左右反転)
            {
                rot.y = 180f;
            }
            transform.localRotation = Quaternion.Euler(rot);
        }

        public void SetScale(float scale)
        {
            if (_scale == scale) return;
            var transform = _gameObj.transform;
            var localScale = transform.localScale;
            // The new scale is applied as a ratio to the previous one on x and y only. For
            // example, going from 1 to 3 triples x and y.
            var ratio = scale / _scale;
            localScale.x *= ratio;
            localScale.y *= ratio;
            transform.localScale = localScale;
            _scale = scale;
        }

        public void SetFollowTargetChara(CharaData chara)
        {
            // A null character clears all three follow targets without changing the current
            // position, layer or direction.
            PosFollowTargetChara = LayerFollowTargetChara = DirFollowTargetChara = chara;
            if (chara != null)
            {
                // The initial sync pulls the character's current state. Later updates depend on
                // UpdatePos, UpdateLayerFollow and UpdateDirFollow being called again.
                UpdatePos();
                UpdateLayerFollow();
                UpdateDirFollow();
            }
        }

        public void SetLayer(ScenarioFormat.CHARA_LAYER layer)
        {
            LayerFollowTargetChara = null;
            SetLayerCommon(layer);
        }

        void SetLayerCommon(ScenarioFormat.CHARA_LAYER layer)
        {
            if (Layer == layer) return;
            // The layer is recorded even when there are no renderers to update.
            Layer = layer;
            var layerName = ScenarioFormat.GetCharaSortingLayerName(Layer);
            if (_rendererList == null) return;
            foreach (var rendererItem in _rendererList)
            {
                rendererItem.sortingLayerName = layerName;
            }
        }

        public void UpdateLayerFollow()
        {
            SetLayerCommon(LayerFollowTargetChara.Layer);
        }

        public void UpdateDirFollow()
        {
            // The character's direction maps to 通常 when it is normal, and to 左右反転 otherwise.
            SetDirCommon(DirFollowTargetChara.IsDirNormal() ? ScenarioFormat.DIR.通常 : ScenarioFormat.DIR.左右反転);
        }

        public void Stop()
        {
            foreach (var particleSystem in _particleSystems)
            {
                // Passing true also stops child particle systems, so the whole effect stops
                // emitting.
                particleSystem.Stop(true);
            }
        }
    }
}
