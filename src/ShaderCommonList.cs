/*
 * Component holding an inspector-editable list of shaders meant for preloading.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderCommonList : MonoBehaviour
{
    // 事前ロードするもの
    public List<Shader> PreloadShaders = new List<Shader>();
}
