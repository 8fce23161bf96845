/*
 * Fills and wires the content of a posting-caution dialog. Start hooks up the agreement toggle and
 * three buttons, two of which open web pages, and sets their labels from system text. SetParent
 * attaches this content to its DialogBase, whose first button starts disabled and is enabled only
 * while the toggle is checked. That button runs OnClickNicoNicoNotificationOK, which saves only
 * when agreement is checked; the second button clears the parent.
 */
using UnityEngine;

/// <summary>
/// ニコニコ動画への投稿 : 注意喚起ダイアログ
/// </summary>
public class VideoHostingNicoNicoNotification : MonoBehaviour
{
	[SerializeField] private UIToggle _toggleAgree = null;
	[SerializeField] private UIButton _buttonNicoNico = null;
	[SerializeField] private UIButton _buttonNicoNama = null;
	[SerializeField] private UIButton _buttonAgree = null;
	[SerializeField] private UILabel _buttonLabelNicoNico = null;
	[SerializeField] private UILabel _buttonLabelNicoNama = null;
	[SerializeField] private UILabel _buttonLabelAgree = null;
	[SerializeField] private UILabel _labelDialogBody = null;

	private DialogBase _parent = null;
	/// <summary>
	/// Set only by the toggle handler. It decides the first dialog button's state, the agree
	/// button's sound and whether OK saves anything.
	/// </summary>
	private bool _isNicoNicoAgree = false;

	private void Start()
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;

		// コールバックを登録
		this._toggleAgree.onChange.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickNicoNicoNotificationAgree)));
		this._buttonNicoNico.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickNicoNico)));
		this._buttonNicoNama.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickNicoNama)));
		this._buttonAgree.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickNicoNicoNotificationAgreeButton)));
		// テキストを設定
		this._buttonLabelNicoNico.text = systemText.Get("VideoHosting_0034");
		this._buttonLabelNicoNama.text = systemText.Get("VideoHosting_0035");
		this._buttonLabelAgree.text = systemText.Get("Title_0015");
		this._labelDialogBody.text = systemText.Get("VideoHosting_0036");
	}

	/// <summary>
	/// 親ダイアログを設定
	/// </summary>
	public void SetParent(DialogBase parent)
	{
		// This must run before the toggle can change, since the toggle handler calls _parent.
		// Handlers are added with +=, so a second call on the same dialog registers them twice.
		this._parent = parent;
		
		// ダイアログのボタンを無効化
		parent.SetButtonDisable(true, false, false, false);
		// ダイアログのOKボタンが押された時のコールバックを登録
		parent.onPushButton1 += this.OnClickNicoNicoNotificationOK;
		// ダイアログが閉じる時のコールバックを登録
		parent.onPushButton2 += this.OnNotificationClose;
	}

	/// <summary>
	/// Webブラウザを開く
	/// </summary>
	private void OnClickNicoNico()
	{
		// 通常入力確定SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// ブラウザをオープン
		UIManager.GetInstance().WebViewHelper.CreateOpenURLWindow(Wizard.WebViewHelper.UrlType.NICONICO);
	}

	/// <summary>
	/// 投稿ページを開く
	/// </summary>
	private void OnClickNicoNama()
	{
		// 通常入力確定SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// ブラウザをオープン
		UIManager.GetInstance().WebViewHelper.CreateOpenURLWindow(Wizard.WebViewHelper.UrlType.NICONICO_PUBLISH);
	}

	/// <summary>
	/// 「ニコニコ動画に投稿する場合のご注意」の許諾チェックボタンが押された時のコールバック
	/// </summary>
	private void OnClickNicoNicoNotificationAgree()
	{
		// 押された側のtoggleから値を取得する
		this._isNicoNicoAgree = UIToggle.current.value;
		// このダイアログの全ボタンのアクティブを操作する
		this._parent.SetButtonDisable(!this._isNicoNicoAgree, false, false, false);
	}

	/// <summary>
	/// 注意喚起ボタンが押された時の処理の時のコールバック
	/// </summary>
	private void OnClickNicoNicoNotificationAgreeButton()
	{
		// The sound depends on the agreement state; this press changes nothing else.
		GameMgr.GetIns().GetSoundMgr().PlaySe(this._isNicoNicoAgree ? Se.TYPE.WIN001 : Se.TYPE.LOGIN001, false);
	}

	/// <summary>
	/// 「ニコニコ動画に投稿する場合のご注意」が閉じられる時のコールバック
	/// </summary>
	public void OnClickNicoNicoNotificationOK()
	{
		// Without agreement nothing is saved, and the stored option flag keeps its previous value.
		if(this._isNicoNicoAgree)
		{
			VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.NicoNicoNotificationAgreement, true);
			UIManager.GetInstance().CheckFirstTips(Wizard.FirstTips.TipsType.VideoSharing, null, 0);

			// 録画くん用設定ファイルを生成
			VideoHostingUtil.CreateVideoHostingSetting();
		}		
	}

	/// <summary>
	/// 注意喚起ボタンが閉じられる時のコールバック
	/// </summary>
	public void OnNotificationClose()
	{
		// Only the reference is dropped; the handlers added in SetParent stay registered on the
		// dialog.
		this._parent = null;
	}
}
