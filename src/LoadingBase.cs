/*
 * Drives a loading screen: while the component is enabled, a coroutine recomputes progress every
 * 0.05 s, pushes it to a percent label and gauge, and redraws the loading comment with a cycling
 * run of dots. Progress is CalculateProgress over a maximum, where the maximum is either fixed by
 * setMaxAssetsNum or summed from the resources manager on each tick. Awake resets the mode and
 * progress. Start fills in the default comment, hides mainObj and binds its anchor to the loading
 * camera, then starts the loop. OnDisable stops the loop and clears IsOpponentWait, and subclasses
 * supply their own CalculateProgress.
 */
using UnityEngine;
using System.Collections;

public class LoadingBase : UIBase
{
	//WaitLoad用メッセージ
	string comment = "";
	// 通知コメントをoffする
	protected bool		isLabelUpdate		= true;
	[SerializeField]
	private GameObject	mainObj;			// ＭＡＩＮＯＢＪ
	[SerializeField]
	private UILabel		ParLabel;			// パーセントラベル
	[SerializeField]
	private Wizard.UIGauge LoadingBar;		// ロードバー
	[SerializeField]
	protected UILabel	LoadTitleLabel;		// ロードタイトル
	[SerializeField]
	protected UILabel	LoadTextLabel;		// ロード中	
	[SerializeField]
	private UITexture	BGTexture;			// 背景
	int loadIndex		= 0;
	Coroutine coroutine	= null;

	/// <summary>
	/// 現在のロードの進捗
	/// </summary>
	public float CurrentProgress{ get; private set; }

	/// <summary>
	/// プログレスの最大値を固定にしているか
	/// </summary>
	public bool MaximumValueFixedMode{ get; set; }

	/// <summary>
	/// ダウンロードから一時ファイルへローディングするまでの最大値
	/// </summary>
	private float loadAssetsMaxNum;

	/// <summary>
	/// 相手のローディング待ち
	/// </summary>
	public bool IsOpponentWait;

	private void Awake()
	{
		// Awake runs before any Start, so a subclass Start that calls setMaxAssetsNum before
		// base.Start keeps its fixed mode.
		MaximumValueFixedMode = false;
		CurrentProgress = 0f;
	}

	// Use this for initialization
	virtual protected void Start()
	{
		if(LoadTextLabel)
			comment = Wizard.Data.SystemText.Get("System_0001");

		if(ParLabel)
			ParLabel.text = "0％";

		if(mainObj) 
		{
			mainObj.SetActive(false);
			mainObj.GetComponent<UIAnchor>().uiCamera = UIManager.GetInstance().UIRootLoadingCamera;
		}

		// Unity normally calls OnEnable before Start, so this call finds the coroutine already
		// stored and starts no second one.
		OnEnable();
	}

	/// <summary>
	/// フェードさせるとき
	/// </summary>
	public virtual void fadeOutLoading()
	{
		
	}

	public void closeLoading()
	{
		if (gameObject != null)
		{
			Destroy( gameObject );
		}
	}

	void OnEnable()
	{
		if (coroutine == null)
		{
			setParLabelActive(true);
			coroutine = StartCoroutine(lodingAnimation());
		}
	}

	void OnDisable()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}

		// The opponent-wait text switching stays off after each disable until a caller sets the
		// flag again.
		IsOpponentWait = false;
	}
	//--------------------------------------------------------------------------------
	public void setMaxAssetsNum(bool enable, float num)
	{
		MaximumValueFixedMode = enable;
		loadAssetsMaxNum = num;
	}

	//--------------------------------------------------------------------------------
	// ロードコメントセット
	public void setLoadingComment(string comment)
	{
		this.comment = comment;
	}

	//--------------------------------------------------------------------------------
	// ロード進行度数値の表示フラグ
	public void setParLabelActive(bool isactive)
	{
		if (ParLabel != null && ParLabel.gameObject.activeSelf != isactive)
		{
			ParLabel.gameObject.SetActive(isactive);
		}
	}

	//--------------------------------------------------------------------------------
	// 核となるエフェクト
	public IEnumerator lodingAnimation()
	{
	    if (mainObj)
	    {
	        mainObj.SetActive(false);
	    }
        // One wait object is reused on every tick instead of being allocated per loop.
        WaitForSeconds waitTime = new WaitForSeconds(0.05f);

        while (true)
        {
	        float maximumValue;
	        // In fixed mode the denominator stays at the value given to setMaxAssetsNum; otherwise
	        // it tracks download maximum plus loading maximum, which can change between ticks.
	        if (MaximumValueFixedMode)
	        {
                //最大値
                maximumValue = loadAssetsMaxNum;
            }
            else
            {
	            //最大値
	            maximumValue = Cute.Toolbox.ResourcesManager.GetDownloadMaxSize() + Cute.Toolbox.ResourcesManager.GetLoadingMax();
            }

	        //現在の値
	        float currentValue = CalculateProgress();

            //進捗
            CurrentProgress = maximumValue == 0f ? 0f : currentValue / maximumValue;
            // Example: current 50 of maximum 200 gives 0.25, which shows as "25.0%" with one
            // decimal. A zero maximum gives 0, and any overshoot is clamped to 1 so the bar never
            // passes full.
            if (CurrentProgress > 1f)
            {
                CurrentProgress = 1f;
            }

            //パーセンテージ
            if(ParLabel)
                ParLabel.text = string.Format("{0:f1}%",CurrentProgress * 100f);

			//ロードバー
			if (LoadingBar)
			{
				LoadingBar.Value = CurrentProgress;
			}

	        // loadIndex cycles 0 to 3, so the comment carries 0, 1, 2, then 3 trailing dots, one
	        // more on each tick.
	        string typeDotText = "";
            for (int i = 0; i < loadIndex; i++)
            {
                typeDotText += ".";
            }

	        if (Wizard.Data.SystemText == null)
	        {
		        yield return 0;
	        }

            //ロード中
            if (isLabelUpdate && LoadTextLabel)
				LoadTextLabel.text = comment + typeDotText;

	        loadIndex++;
            if (loadIndex >= 4)
            {
                loadIndex = 0;
            }

            yield return waitTime;

			// mainObj stays hidden until the first wait has elapsed, then it is shown once with
			// its anchor re-enabled.
			if(mainObj && !mainObj.activeSelf) 
			{
                mainObj.SetActive(true);
                mainObj.GetComponent<UIAnchor>().enabled = true;
            }

	        if (IsOpponentWait)
	        {
		        // When waiting on the opponent, full progress swaps the comment to the Battle_0408
		        // text and hides the percent. Below full, the default comment and percent are
		        // restored.
		        if (CurrentProgress >= 1f)
		        {
			        setLoadingComment(Wizard.Data.SystemText.Get("Battle_0408"));
			        setParLabelActive(false);
		        }
		        else
		        {
			        setLoadingComment(Wizard.Data.SystemText.Get("System_0001"));
			        setParLabelActive(true);
		        }
	        }
        }
    }

	//--------------------------------------------------------------------------------
	// ローディングの進捗
	virtual protected float CalculateProgress()
	{
		// Default numerator is only the loading count; subclasses add other sources.
		return Cute.Toolbox.ResourcesManager.GetLoadingCompleted();
	}
}
