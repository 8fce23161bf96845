/// <summary>
/// The sounds a dialog plays: the SE of each button, of opening and of closing.
/// </summary>
public partial class DialogBase
{
	public Se.TYPE ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;
	public Se.TYPE ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL;
	public Se.TYPE ClickSe_Btn3 = Se.TYPE.SYS_BTN_DECIDE;
	public Se.TYPE OpenSe = Se.TYPE.SYS_DIALOG_OPEN;
	public Se.TYPE CloseSe = Se.TYPE.SYS_BTN_CANCEL;

	partial void PlaySe(DialogSound sound)
	{
		Se.TYPE se;
		switch (sound)
		{
			case DialogSound.Button1: se = ClickSe_Btn1; break;
			case DialogSound.Button2: se = ClickSe_Btn2; break;
			case DialogSound.Button3: se = ClickSe_Btn3; break;
			case DialogSound.Open: se = OpenSe; break;
			default: se = CloseSe; break;
		}
		GameMgr gameMgr = GameMgr.GetIns();
		if (gameMgr != null && se != Se.TYPE.NONE)
		{
			gameMgr.GetSoundMgr().PlaySe(se);
		}
	}
}
