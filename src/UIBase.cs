using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every screen that UIManager opens by its ViewScene. UIManager calls onFirstStart once
/// when it makes the screen, then onOpen each time the screen is shown and onClose each time it
/// is left; screens override these.
/// </summary>
public class UIBase : MonoBehaviour
{
	//! このフッターを出すか (read by UIManager when the screen opens).
	public bool IsShowFooterMenu = false;

	public UIManager.ViewScene ViewScene { get; set; }

	public bool IsFirstStarted { get; private set; }

	public bool IsOpen { get; private set; }

	internal void FirstStartView()
	{
		IsFirstStarted = true;
		onFirstStart();
	}

	//! A screen held inside another (as the two-pick competition's lobby) starts as Unity starts it, when first shown; UIManager starts those it makes before.
	protected void Start()
	{
		if (!IsFirstStarted)
		{
			FirstStartView();
		}
	}

	internal void OpenView()
	{
		IsOpen = true;
		// The screen's footer setting applies as it opens; its own opening (onOpen) may show or hide it.
		UIManager manager = UIManager.GetInstance();
		if (manager != null)
		{
			manager.ShowFooterMenu(IsShowFooterMenu);
		}
		onOpen();
	}

	internal void CloseView()
	{
		IsOpen = false;
		onClose();
	}

	//! Closes a screen that another screen holds inside it, as the holder closes.
	public void Close()
	{
		CloseView();
	}

	//! 初回だけ呼ばれる.
	public virtual void onFirstStart()
	{
	}

	//! 画面を開く度に呼ばれる.
	protected virtual void onOpen()
	{
	}

	//! 画面を離れる度に呼ばれる.
	protected virtual void onClose()
	{
	}

	//! 画面内の移動.
	public virtual void onMove()
	{
	}

	//! アセット読み込み完了.
	public virtual void assetBundleEnd()
	{
	}

	public virtual bool IsUseCommonBackground()
	{
		return false;
	}

	//! 画面を出てよいか; backupExec runs when leaving is put off.
	public virtual bool IsGetOutOfScene(Action backupExec)
	{
		return true;
	}

	protected virtual void OnDestroy()
	{
	}

	//! 画面のアトラスを付け直す.
	protected IEnumerator assetSetting()
	{
		yield return null;
		UIManager manager = UIManager.GetInstance();
		if (manager != null)
		{
			manager.AttachSceneAtlas(gameObject);
		}
		assetBundleEnd();
	}
}
