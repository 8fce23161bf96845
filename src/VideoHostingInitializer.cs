/*
 * Unity component with a static GameObject field and an empty Start.
 */
using UnityEngine;

public class VideoHostingInitializer : MonoBehaviour {
    private static GameObject _obj;

    void Start() {
    }
}
