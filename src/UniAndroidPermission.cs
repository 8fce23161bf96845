/*
 * An empty MonoBehaviour; attaching it to an object adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UniAndroidPermission : MonoBehaviour
{
}
