/*
 * A UI screen that, when opened, tells UIManager the view scene is ready before running the base
 * open logic. After the asset bundles finish, it starts a coroutine that only waits, frame by
 * frame, until Global.IS_LOAD_ALLDONE is set.
 */
using System.Collections;
using UnityEngine;
using static Wizard.ToolboxGame;

public class SubStoryUI : UIBase
{
    [SerializeField]
    private UIButton returnButton;

    [SerializeField]
    private UIButton MenuButton;

    public override void onFirstStart()
    {
        base.onFirstStart();
    }

    protected override void onOpen()
    {
        UIManager.GetInstance().OnReadyViewScene(backKeyDelFlg: true);
        base.onOpen();
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override void assetBundleEnd()
    {
        StartCoroutine(WaitForSetup());
        base.assetBundleEnd();
    }

    private IEnumerator WaitForSetup()
    {
        while (!Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }
    }
}
