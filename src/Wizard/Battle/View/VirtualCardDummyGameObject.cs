/*
 * Lazily creates a single shared empty GameObject and returns that same object on every later
 * call.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
public class VirtualCardDummyGameObject
{
    private static GameObject _instance;

    public static GameObject GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("DummyCardObject");
        }
        return _instance;
    }
}
}
