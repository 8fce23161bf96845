/*
 * Shares text, optionally with an image, through the Twitter web intent, and shows the result of
 * native sharing. Each Tweet entry point shows a loading indicator and readies an image file: a
 * screenshot, a download, a saved path, or a deck image from the server. It then polls for that
 * file and calls Post, which opens a confirmation dialog that launches the intent URL. Timeouts
 * and missing files close the loading indicator and show an error dialog.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Wizard;

public class Twitter : MonoBehaviour
{
    #region Constants
    private const string UNITY_CLASS = "com.unity3d.player.UnityPlayer";
    private const string UNITY_ACTIVITY = "currentActivity";
    private const string TWITTER_URL = "http://twitter.com/intent/tweet?text={0}&url={1}&hashtags={2}";
    private const string SAVED_IMAGE_NAME = "image_saved.png";
    /// <summary>
    /// Error code shown when a download or a file wait fails without timing out.
    /// </summary>
    private const int ERROR_CODE_UNKNOWN = 102;
    /// <summary>
    /// OnResult ignores native results whose second field is a different request code.
    /// </summary>
    public const int REQUEST_CODE = 555;
    /// <summary>
    /// Seconds that DownloadImage and CheckFileExistsAndExecute wait before reporting a timeout.
    /// </summary>
    private const float TIMEOUT = 20f;
    /// <summary>
    /// Deck image task held between StartTweet and GetImageResponse, and cleared once its bytes are
    /// written.
    /// </summary>
    private GenerateDeckImageTask _task;
    #endregion

    #region Unity Events
    private const string OBJECT_NAME = "TwitterShareObject";

    private void Start()
    {
        this.gameObject.name = OBJECT_NAME;
    }
    #endregion

    public static void Logout(Action callback = null)
    {
    }

    #region Public Functions
    public void TweetWithoutImage(string text, string url, string tags)
    {
        Post(text, url, tags, null);
    }

    public void TweetWithScreenshot(string text, string url, string tags)
    {
        // The capture is written later, not during this call, so the file is polled for below at
        // the persistent-data path built by GetImagePath.
        ScreenCapture.CaptureScreenshot(SAVED_IMAGE_NAME);
        string imageFilename = GetImagePath();

        UIManager.GetInstance().createInSceneCenterLoading(true, false, true);

        StartCoroutine(
            CheckFileExistsAndExecute(() =>
            {
                Post(text, url, tags, imageFilename);
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            },
                imageFilename,
                (isTimeout) =>
                {
                    CloseLoadingAndShowErrorDialog(isTimeout);
                }));
    }

    /// <summary>
    /// The download starts first, and only its success callback begins the file wait. The post
    /// therefore runs after the PNG is written, and the callback runs after Post.
    /// </summary>
    public void TweetWithDownloadImage(string text, string url, string tags, string imageUrl, Action callback = null)
    {
        string imageFilename = GetImagePath();

        UIManager.GetInstance().createInSceneCenterLoading(true, false, true);

        Action action = () => StartCoroutine(
            CheckFileExistsAndExecute(() =>
            {
                Post(text, url, tags, imageFilename);
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                if (callback != null)
                {
                    callback();
                }
            },
                imageFilename,
                (isTimeout) =>
                {
                    CloseLoadingAndShowErrorDialog(isTimeout);
                }));

        // On a download failure, the timeout flag goes straight to the error dialog.
        StartCoroutine(DownloadImage(imageUrl, imageFilename, action, CloseLoadingAndShowErrorDialog));
    }

    public void TweetWithSavedImage(string text, string hashtags, string imagePath, Action callback = null)
    {
        UIManager.GetInstance().createInSceneCenterLoading(true, false, true);

        StartCoroutine(
            CheckFileExistsAndExecute(() =>
            {
                Post(text, "", hashtags, imagePath);
                UIManager.GetInstance().closeInSceneCenterLoading(true);

                if (callback != null)
                {
                    callback();
                }
            },
                imagePath,
                (isTimeout) =>
                {
                    CloseLoadingAndShowErrorDialog(isTimeout);
                }));
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Escapes each part so that spaces, ampersands and hashes cannot break the query string.
    /// </summary>
    private static string MakeIntentUrl(string text, string url, string tags)
    {
        return string.Format(TWITTER_URL,
            UnityWebRequest.EscapeURL(text),
            UnityWebRequest.EscapeURL(url),
            UnityWebRequest.EscapeURL(tags));
    }

    /// <summary>
    /// Appends the URL and each comma-separated tag as a hashtag, skipping empty tags. For example,
    /// text "Hi", url "u" and tags "a,,b" give "Hi u #a #b".
    /// </summary>
    private static string FormatText(string text, string url, string tags)
    {
        if (!string.IsNullOrEmpty(url))
        {
            text = text + " " + url;
        }
        if (!string.IsNullOrEmpty(tags))
        {
            foreach (string tag in tags.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                text = text + " #" + tag;
            }
        }
        return text;
    }

    /// <summary>
    /// Forces the back key on while the dialog is open and restores the saved setting on close. The
    /// intent opens only if the first button is pressed.
    /// </summary>
    private void ShowDialogUrl(string text, string url, string tags)
    {
        bool isBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

        SystemText systemText = Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(systemText.Get("Card_0161"));  //Twitter
        dialog.SetText(systemText.Get("Common_0208"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetButtonText(systemText.Get("Dia_Web_001_Button"));  //連携する
        dialog.onPushButton1 = () => Application.OpenURL(MakeIntentUrl(text, url, tags));
        dialog.OnClose = () => GameMgr.GetIns().GetInputMgr().isBackKeyEnable = isBackKeyEnable;
    }

    public void Post(string text, string url, string tags, string imageFilename)
    {
        ShowDialogUrl(text, url, tags);
    }

    /// <summary>
    /// Polls each frame until the request finishes or TIMEOUT seconds of Time.time pass. On an
    /// error or timeout it reports through onError and stops. Otherwise it encodes the texture to
    /// PNG, destroys the texture, writes the file and calls action.
    /// </summary>
    private IEnumerator DownloadImage(string url, string filename, Action action, Action<bool> onError)
    {
        // Start download
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(url))
        {
            request.SendWebRequest();

            bool isTimeout = false;
            float startDownloadTime = Time.time;

            while (!request.isDone && !isTimeout)
            {
                isTimeout = Time.time - startDownloadTime > TIMEOUT;
                yield return null;
            }

            // A timeout leaves the request unfinished, so the error check includes the flag.
            if (request.error != null || isTimeout)
            {
                onError(isTimeout);
                request.Dispose();
                yield break;
            }

            // Create png from image data
            Texture2D texture = DownloadHandlerTexture.GetContent(request);
            request.Dispose();

            byte[] bytes = texture.EncodeToPNG();
            UnityEngine.Object.Destroy(texture);

            // Write image to disk
            File.WriteAllBytes(filename, bytes);
            action();
        }
    }

    /// <summary>
    /// Waits frame by frame for up to TIMEOUT seconds for the file. The final File.Exists decides
    /// the outcome, so a file that appears on the last frame still succeeds.
    /// </summary>
    private IEnumerator CheckFileExistsAndExecute(Action onFileExists, string filePath, Action<bool> onError)
    {
        bool isFileTimeout = false;
        float startWaitTime = Time.time;

        while (!File.Exists(filePath) && !isFileTimeout)
        {
            isFileTimeout = Time.time - startWaitTime > TIMEOUT;
            yield return null;
        }

        if (File.Exists(filePath))
        {
            onFileExists();
        }
        else
        {
            // isFileTimeout is false here only if the file vanished between the two checks.
            onError(isFileTimeout);
        }
    }

    /// <summary>
    /// All flows share one file name, so a new image overwrites the previous one.
    /// </summary>
    private static string GetImagePath()
    {
        return Path.Combine(Application.persistentDataPath, SAVED_IMAGE_NAME);
    }

    /// <summary>
    /// Closes the loading indicator, then shows either the timeout dialog or the generic error code
    /// 102.
    /// </summary>
    private void CloseLoadingAndShowErrorDialog(bool isTimeout)
    {
        UIManager.GetInstance().closeInSceneCenterLoading(true);

        if (isTimeout)
        {
            Wizard.ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
        }
        else
        {
            Wizard.ErrorDialog.Dialog.Create(ERROR_CODE_UNKNOWN);
        }
    }
    #endregion

    #region Portal
    public void TweetDataFromPortal(int[] cardIds, ClassSet classSet, GenerateDeckCodeTask.SubmitDeckType submitType, int[] phantomCardIdList, string rotationId)
    {
        // ツイートボタン音再生
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        StartTweet(cardIds, classSet, submitType, phantomCardIdList, rotationId);
    }

    /// <summary>
    /// Checks maintenance first, and only its callback requests the deck image. The overload
    /// depends on whether the sub class is usable; otherwise the rotation id is sent.
    /// </summary>
    private void StartTweet(int[] cardIds, ClassSet classSet, GenerateDeckCodeTask.SubmitDeckType submitType, int[] phantomCardIdList, string rotationId)
    {
        // ローディング開始
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

        // メンテチェック成功後に行う処理
        Action<Cute.NetworkTask.ResultCode> callbackTweet = (r =>
        {
            if (CardBasePrm.ClanTypeIsUseable(classSet.SubClass))
            {
                _task = new GenerateDeckImageTask();
                _task.SetParameter((int)classSet.MainClass, (int)classSet.SubClass, submitType, cardIds, phantomCardIdList);
                StartCoroutine(Cute.Toolbox.NetworkManager.Connect(_task, GetImageResponse));
            }
            else
            {
                _task = new GenerateDeckImageTask();
                _task.SetParameter((int)classSet.MainClass, submitType, cardIds, rotationId, phantomCardIdList);
                StartCoroutine(Cute.Toolbox.NetworkManager.Connect(_task, GetImageResponse));
            }
        });

        // まずはメンテ中かどうかを確認する
        var maintenanceTask = new GenerateDeckImageMaintenanceTask();
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(maintenanceTask, callbackTweet, isCheckMaintenance: true));
    }

    /// <summary>
    /// Writes the returned image bytes, keeps the message, and clears the task. It posts once the
    /// file is found.
    /// </summary>
    private void GetImageResponse(Cute.NetworkTask.ResultCode error)
    {
        string imageFilename = GetImagePath();
        File.WriteAllBytes(imageFilename, _task.ImageBytes);
        string tweetMessage = _task.TwitterMessage;
        _task = null;

        StartCoroutine(
            CheckFileExistsAndExecute(() =>
            {
                Post(tweetMessage, "", "", imageFilename);
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            },
                imageFilename,
                (isTimeout) =>
                {
                    CloseLoadingAndShowErrorDialog(isTimeout);
                }));
    }
    #endregion

    #region Result from Native
    // SNSソーシャル出力結果表示ダイアログ
    public void OnResult(string result)
    {
        // Expects "status,requestCode": a second field other than REQUEST_CODE is ignored, and a
        // missing one is accepted. For example, "1,555" shows the success text and "0,555" the
        // other message.
        string[] results = result.Split(',');
        if (results.Length > 1 && int.Parse(results[1]) != REQUEST_CODE)
        {
            return;
        }

        // The back key is forced on while this dialog is shown and restored when it closes.
        bool isBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        SystemText systemText = Data.SystemText;
        dialog.SetTitleLabel(systemText.Get("Dia_Share_005"));  // シェア

        if (int.Parse(results[0]) == 1)
        {
            dialog.SetText(systemText.Get("Dia_Share_001"), false);
        }
        else
        {
            dialog.SetText(systemText.Get("Dia_Share_002"), false);
        }
        dialog.OnClose = () => GameMgr.GetIns().GetInputMgr().isBackKeyEnable = isBackKeyEnable;
    }
    #endregion
}
