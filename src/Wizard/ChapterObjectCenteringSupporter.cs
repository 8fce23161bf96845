/*
 * Holds only an inspector-assigned Transform in the public `_targetTransform` field.
 */
namespace Wizard
{
    using UnityEngine;

    public class ChapterObjectCenteringSupporter : MonoBehaviour
    {
        [SerializeField]
        public Transform _targetTransform;
    }
}
