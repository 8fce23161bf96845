/*
 * Adds two delegate lists to UIInput, run on select and on deselect. The deselect handlers run
 * only when no other input is current, and during the call this input is set as current.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInputWizard : UIInput 
{
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	
	protected override void Update()
	{
		base.Update();
	}

	protected override void OnSelectEvent()
	{
		base.OnSelectEvent();
		EventDelegate.Execute(onSelect);
	}
	
	protected override void OnDeselectEvent()
	{
		base.OnDeselectEvent();
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onDeselect);
			current = null;
			UpdateLabel(false, false);
		}
	}
}
