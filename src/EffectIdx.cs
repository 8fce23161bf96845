/*
 * Empty MonoBehaviour base class, which EffectBattle derives from.
 */
using UnityEngine;

public class EffectIdx : MonoBehaviour
{
}
