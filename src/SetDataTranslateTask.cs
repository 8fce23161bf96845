/*
 * Sends the e-mail address given to SetParameter to the transfer URL from NtDataTranslateManager,
 * and on a successful parse stores it as the manager's bound address and sets isTranslate.
 * SetParameter must run before the request, since Parse reads the address back from Params.
 */
using Wizard;

/// <summary>Binds the account's data transfer to an e-mail address.</summary>
public class SetDataTranslateTask : BaseTask
{
    public class SetDataTranslateTaskParam : BaseParam
    {
        public string email_address;
    }

    public override string Url
    {
        get { return NtDataTranslateManager.GetInstance().GetSetTranslateInfoUrl(); }
    }

    public void SetParameter(string emailAddress)
    {
        var param = new SetDataTranslateTaskParam();
        param.email_address = emailAddress;
        Params = param;
    }

    protected override int Parse()
    {
        int result = base.Parse();
        if (result == ReturnCodeDef.Success)
        {
            var manager = NtDataTranslateManager.GetInstance();
            manager.curBindEmail = ((SetDataTranslateTaskParam)Params).email_address;
            manager.isTranslate = true;
        }
        return result;
    }
}
