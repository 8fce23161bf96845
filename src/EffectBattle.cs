/*
 * Battle effect component that stores engine type, move type, an audio source and an Animation.
 */
using UnityEngine;
using CriWare.Assets;

public class EffectBattle : EffectIdx
{
	[HideInInspector] public EffectMgr.EngineType engineType{set;get;}
    [HideInInspector] public EffectMgr.MoveType moveType;
    [HideInInspector] public CriWare.CriAtomSource ECriAtomSource;

	Vector3 FromPos;
	public Animation AnimationObj;

	[System.Obsolete] public void PlaySummon(BattleCardBase card, Vector3 p0){
		FromPos = p0;
		gameObject.transform.position = FromPos;
	}

	void Start(){
		// For SOLID engine effects with no Animation assigned, Start takes the first Animation
		// found in the children.
		if (engineType == EffectMgr.EngineType.SOLID && AnimationObj == null) {
			AnimationObj = transform.GetComponentInChildren<Animation> ();
		}
	}
}
