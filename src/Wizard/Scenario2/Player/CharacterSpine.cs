/*
 * Wraps the MeshRenderer, Animator and Spine skeleton of a character content object. Skin ids have
 * the form base_mouth: the base part selects the Spine skin, and the mouth part, compared with
 * TALK_MOUSE_ID, drives the animator's talk bool.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class CharacterSpine
    {
        public static readonly char SKIN_ID_SEPARATOR = '_';
        public static readonly string CLOSE_MOUSE_ID = "01";
        public static readonly string TALK_MOUSE_ID = "02";
        private static readonly string TALK_MOUSE_ANIMATOR_ID = "SPEAK";

        private readonly MeshRenderer _meshRenderer;
        private readonly Animator _animator;
        private readonly Spine.Skeleton _skeleton;

        public string SortingLayerName { get { return _meshRenderer.sortingLayerName; } }

        public string SkinName { get { return _skeleton.Skin.Name; } }

        /// <summary>
        /// Reads the first clip on animator layer 0; an empty clip list makes the index throw.
        /// </summary>
        public string MotionName { get { return _animator.GetCurrentAnimatorClipInfo(0)[0].clip.name; } }

        public CharacterSpine(GameObject content)
        {
            _meshRenderer = content.GetComponent<MeshRenderer>();
            _animator = content.GetComponent<Animator>();
            _skeleton = content.GetComponent<Spine.Unity.SkeletonMecanim>().Skeleton;
        }

        public void SetSortingLayer(string layerName)
        {
            _meshRenderer.sortingLayerName = layerName;
        }

        public void SetSkin(string id)
        {
            string baseId, mouthId;
            SeparateSkinId(id, out baseId, out mouthId);
            // An unknown base skin is ignored entirely, mouth state included.
            if (_skeleton.Data.FindSkin(baseId) == null)
                return;

            _skeleton.SetSkin(baseId);
            // For example, "A_02" sets skin A with the talking mouth, and "A_01" sets it closed.
            SetMouth(mouthId == TALK_MOUSE_ID);
        }

        public void SetMotion(string id)
        {
            _animator.SetTrigger(id);
        }

        public void SetMotionForSkip(string id)
        {
            // Jumps to normalized time 1 (the end) of the state on layer 0, and Update(0) applies
            // that pose immediately rather than on the next frame.
            _animator.Play(id, 0, 1f);
            _animator.Update(0f);
        }

        public void SetCloseMouth()
        {
            SetMouth(false);
        }

        public void SetTalkMouth()
        {
            SetMouth(true);
        }

        private void SetMouth(bool isTalkMouth)
        {
            _animator.SetBool(TALK_MOUSE_ANIMATOR_ID, isTalkMouth);
        }

        private static void SeparateSkinId(string skinId, out string baseId, out string mouthId)
        {
            // An id without a separator gives one item, so items[1] throws; parts after the second
            // are ignored.
            var items = skinId.Split(SKIN_ID_SEPARATOR);
            baseId = items[0];
            mouthId = items[1];
        }

        public static bool IsTalkMouse(string skinId)
        {
            string baseId, mouthId;
            SeparateSkinId(skinId, out baseId, out mouthId);
            return mouthId == TALK_MOUSE_ID;
        }
    }
}
