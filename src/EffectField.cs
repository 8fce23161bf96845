/*
 * Start gives each child renderer the "(BG)" variant of its shader when one exists, turning "Foo"
 * into "Foo(BG)". Otherwise it re-finds the shader under its own name. Reading .material makes a
 * per-renderer material copy.
 */
using UnityEngine;

public class EffectField : MonoBehaviour
{
    void Start()
    {
        ChangeShader();
    }

    private void ChangeShader()
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (Shader.Find(renderers[i].material.shader.name + "(BG)") != null)
            {
                renderers[i].material.shader = Shader.Find(renderers[i].material.shader.name + "(BG)");
            }
            else
            {
                renderers[i].material.shader = Shader.Find(renderers[i].material.shader.name);
            }
        }
    }
}
