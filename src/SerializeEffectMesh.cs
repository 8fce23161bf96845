/*
 * Component that holds a serialized array of Mesh references set in the inspector.
 */
using UnityEngine;

public class SerializeEffectMesh : MonoBehaviour
{
    [SerializeField]
    public Mesh[] SerializeMeshs;
}
