/*
 * Forwards Unity's application focus change to whatever callback is assigned to
 * OnChangeApplicationFocus, passing the new focus state.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// シーンのOnApplicationFocus()を通知する
	public class ApplicationFocusEventNotify : MonoBehaviour
	{
	    // フォーカスプロパティ
	    public Action<bool> OnChangeApplicationFocus { get; set; }

        // Unityイベント
	    void OnApplicationFocus(bool hasFocus)
        {
            this.OnChangeApplicationFocus.Call(hasFocus);
        }
    }
}
