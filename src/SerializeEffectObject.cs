/*
 * Component that holds serialized arrays of Animations and SkinnedMeshRenderers, each alongside a
 * string array.
 */
using UnityEngine;

public class SerializeEffectObject : MonoBehaviour
{
    [SerializeField]
    public Animation[] SerializeAnims;

    [SerializeField]
    public string[] SerializeAnimStr;

    [SerializeField]
    public SkinnedMeshRenderer[] SerializeRenderer;

    [SerializeField]
    public string[] SerializeRendererStr;

}
