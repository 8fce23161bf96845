/*
 * Scene starter that, on Start, resets the fade, switches the UI to the Title view with a simple
 * change, and then destroys its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleController : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(WaitForDownLoad());
    }

    private IEnumerator WaitForDownLoad()
    {
		// Fade処理を初期化
		UIManager.GetInstance().CreatFadeClose();


        // タイトルの遷移
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.IsSimpleChange = true;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Title, param);

        // 処理が終わったら消す
        Destroy(this.gameObject);

        yield break;
    }
}
