/*
 * Plays a background motion by loading a motion prefab, parenting the target object under it and
 * letting the prefab's tween move it. Only one motion is kept. Starting another one, or stopping,
 * first detaches and destroys the current one.
 */
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class BackgroundMotionManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _targetObject;

        private BackgroundMotion _playingMotion;

        public void PlayMotion(string prefabName)
        {
            DetachMotion();
            AttachMotion(prefabName).Play();
        }

        public void StopMotion()
        {
            DetachMotion();
        }

        private BackgroundMotion AttachMotion(string prefabName)
        {
            var motion = CreateMotion(prefabName);
            SetTargetObjectParent(motion.transform);
            _playingMotion = motion;
            return motion;
        }

        private void DetachMotion()
        {
            if (_playingMotion == null)
            {
                return;
            }

            // The target is moved back out before Destroy; otherwise it would be destroyed
            // together with the motion as its child.
            SetTargetObjectParent(_playingMotion.transform.parent);
            Destroy(_playingMotion.gameObject);
            _playingMotion = null;
        }

        private void SetTargetObjectParent(Transform parent)
        {
            var transform = _targetObject.transform;
            transform.parent = parent;
            // Resets the target to its new parent's origin, so any offset from the motion does not
            // carry over.
            transform.localPosition = Vector3.zero;
        }

        private BackgroundMotion CreateMotion(string prefabName)
        {
            const string folderName = "UI/layoutParts/StoryChapterSelection/FlowChart/BackgroundMotion/";
            var prefab = Resources.Load<GameObject>(folderName + prefabName);
            var instance = NGUITools.AddChild(gameObject, prefab);
            return instance.GetComponent<BackgroundMotion>();
        }
    }
}
