/*
 * Title-screen button that starts the data transfer flow. Start publishes this object as the
 * static Instance, then asks the manager to set the label and the button's visibility. A click,
 * when the title UI allows it, sends a request and then shows either the rebind dialog or the
 * notice chain, depending on the manager's isTranslate flag.
 */
using Cute;
using UnityEngine;

public class NtDataTranslate : MonoBehaviour
{
    [SerializeField]
    private TitleUI _titleUI;
    public GameObject BtnTranslate;
    public NtDataTranslateInput InputObj;
    public UILabel TxtTranslate;

    public static NtDataTranslate Instance;

    void Start()
    {
        initUI();
        requestData();
    }

    private void initUI()
    {
        // Must come before requestData, because GetTranslateInfo writes through
        // NtDataTranslate.Instance.
        Instance = this;
        initEventListener();
    }

    private void initEventListener()
    {
        UIEventListener.Get(BtnTranslate).onClick = onClickTranslate;
    }

    private void requestData()
    {
        NtDataTranslateManager.GetInstance().GetTranslateInfo();
    }

    private void onClickTranslate(GameObject btn)
    {
        if (!_titleUI.IsEnableClickButton()) { return; }

        GetDataTranslateTask task = new GetDataTranslateTask();

        StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate(NetworkTask.ResultCode result)
        {
            var manager = NtDataTranslateManager.GetInstance();

            if (manager.isTranslate)
                manager.ShowRebind();
            else
                manager.ShowMainNotice(manager.HongKongMacaoUserConfirm);
        }));
    }
}
