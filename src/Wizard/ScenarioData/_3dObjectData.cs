/*
 * Wraps a 3D object placed in a scenario. It holds the object's position, rotation, scale and
 * fade-out time. The object is created inactive, at the reciprocal of the UI root's scale, and at
 * position (0, 0, 0). Showing and hiding work like prefab effects, with an optional fade-out, and
 * positions are scaled by the UI root's scale.
 */
using UnityEngine;

namespace Wizard.ScenarioData
{
    public class _3dObjectData
    {
        private readonly ScenarioUI _scenarioUI;
        private readonly GameObject _gameObj;
        private float _fadeoutTime;
        private float _posX;
        private float _posY;
        private float _posZ;
        private float _rotateX;
        private float _rotateY;
        private float _rotateZ;
        private bool _isDidFadeout;

        private float _scale = 1f;

        public _3dObjectData(ScenarioUI scenarioUI, string id, GameObject gameObj, float fadeoutTime)
        {
            _scenarioUI = scenarioUI;
            _gameObj = gameObj;
            _fadeoutTime = fadeoutTime;
            var rootScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
            // The reciprocal scale cancels the UI root's scale. For example, a root scale of 0.01
            // gives a local scale of 100.
            _gameObj.transform.localScale = new Vector3(1f / rootScale.x, 1f / rootScale.y, 1f / rootScale.z);
            _gameObj.SetActive(false);
            SetPos(0, 0, 0, true);
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                _gameObj.SetActive(true);
                if (_isDidFadeout)
                {
                    iTween.FadeTo(_gameObj, 1, 0);
                    _isDidFadeout = false;
                }
            }
            else
            {
                // With a fade time, the object fades to alpha 0 and OnEndFadeoutPrefab on the
                // scenario UI's root object receives this object when the fade completes. Without
                // a fade time, it is hidden at once.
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

            iTween.FadeTo(_gameObj, isOn ? 1 : 0, 0);
        }

        public void SetPos(float? x, float? y, float? z, bool isForce = false)
        {
            bool isChange = false;
            if (isForce || (x != null && x != _posX)) { _posX = (float)x; isChange = true; }
            if (isForce || (y != null && y != _posY)) { _posY = (float)y; isChange = true; }
            if (isForce || (z != null && z != _posZ)) { _posZ = (float)z; isChange = true; }
            if (isChange)
            {
                var rootScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
                // The logical position is multiplied by the root scale, so x 4 with a root x scale
                // of 0.5 places the object at world x 2.
                _gameObj.transform.position = new Vector3(_posX * rootScale.x, _posY * rootScale.y, _posZ * rootScale.z);
            }
        }

        /// <summary>
        /// A null axis keeps its stored angle, and the three stored angles are rebuilt together as
        /// Euler angles.
        /// </summary>
        public void SetRotate(float? x, float? y, float? z, bool isForce = false)
        {
            bool isChange = false;
            if (isForce || (x != null && x != _rotateX)) { _rotateX = (float)x; isChange = true; }
            if (isForce || (y != null && y != _rotateY)) { _rotateY = (float)y; isChange = true; }
            if (isForce || (z != null && z != _rotateZ)) { _rotateZ = (float)z; isChange = true; }
            if (isChange) _gameObj.transform.localRotation = Quaternion.Euler(new Vector3(_rotateX, _rotateY, _rotateZ));
        }

        public void SetScale(float scale)
        {
            if (_scale == scale) return;
            // Unlike the prefab and character versions, this scales all three axes by the ratio.
            // For example, going from 2 to 4 doubles x, y and z.
            _gameObj.transform.localScale *= scale / _scale;
            _scale = scale;
        }
    }
}
