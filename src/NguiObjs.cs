/*
 * Holds inspector-assigned groups of NGUI parts for one prefab, which other code reaches by index,
 * for example labels[0] or buttons[0] in the crystal shop list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ngui objs.
/// </summary>
public class NguiObjs : MonoBehaviour {

	[SerializeField]
	public List<GameObject> objs = default(List<GameObject>);
	[SerializeField] 
	public UISprite[] sprites = default(UISprite[]);
	[SerializeField]
	public UITexture[] textures = default(UITexture[]);
	[SerializeField]
	public UILabel[] labels = default(UILabel[]);
	[SerializeField] 
	public UIButton[] buttons = default(UIButton[]);
	[SerializeField]
	public BoxCollider[] Boxs = default(BoxCollider[]);
	[SerializeField] 
	public UIToggle[] toggles = default(UIToggle[]);
	[SerializeField]
	public UIPanel[] panels = default(UIPanel[]);
    [SerializeField]
    public UIProgressBar[] progressBars = default(UIProgressBar[]);
   	[SerializeField]
	public TweenPosition tweenPosition = default(TweenPosition);
	[SerializeField]
	public TweenScale tweenScale = default(TweenScale);
	[SerializeField]
	public TweenAlpha tweenAlpha = default(TweenAlpha);
	/// <summary>
	/// Not serialized, so it starts false on each instance and is not stored with the prefab.
	/// </summary>
	[NonSerialized]
	public bool flag = false;
}
