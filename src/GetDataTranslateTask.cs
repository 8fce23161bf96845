using Wizard;

/// <summary>
/// Asks the transfer server which address the account's data is bound to; an address means the
/// transfer was already set up (the manager then offers to bind it again).
/// </summary>
public class GetDataTranslateTask : BaseTask
{
    public override string Url
    {
        get { return NtDataTranslateManager.GetInstance().GetTranslateInfoUrl(); }
    }

    public GetDataTranslateTask()
    {
        Params = new BaseParam();
    }

    protected override int Parse()
    {
        int result = base.Parse();
        if (result != ReturnCodeDef.Success)
        {
            return result;
        }
        var manager = NtDataTranslateManager.GetInstance();
        LitJson.JsonData data = ResponseData["data"];
        LitJson.JsonData email;
        manager.curBindEmail = data.IsObject && data.TryGetValue("email_address", out email) && email != null ? email.ToString() : "";
        manager.isTranslate = !string.IsNullOrEmpty(manager.curBindEmail);
        return result;
    }
}
