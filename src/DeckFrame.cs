/*
 * Holds a deck id together with a transform and the position it tweens toward.
 */
using Wizard;
using UnityEngine;
using Cute;
public class DeckFrame
{
    public int DeckId { set; get; }
    public Transform Transform { set; get; }
    public Vector3 TweenTargetPosition { set; get; }
}
