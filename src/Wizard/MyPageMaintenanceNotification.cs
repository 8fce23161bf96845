/*
 * Plays a maintenance notification animation on the my page, then destroys itself. Show waits in
 * 0.5 s steps, always at least once, while a fade or web view dialog is active. Update and
 * OnDisable end the object early if a web view opens, the scene leaves MyPage, or it is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Wizard
{
    public class MyPageMaintenanceNotification : MonoBehaviour
    {
        [SerializeField]
        private NotificatonAnimation _notificationAnimationPrefab;
        private NotificatonAnimation _notificationAnimation;

        private bool _isShow;
        private const float WAIT_TIME = 0.5f;

        private void Awake()
        {
            _notificationAnimation = NGUITools.AddChild(gameObject, _notificationAnimationPrefab.gameObject)
                                    .GetComponent<NotificatonAnimation>();
            _isShow = false;
        }

        public IEnumerator Show(List<NotificatonAnimation.Param> paramList)
        {
            int waitCount = 0;
            // waitCount starts at 0, so the loop always waits one step even when nothing blocks.
            while (UIManager.GetInstance().isFading() || UIManager.GetInstance().WebViewHelper.IsOpenWebViewDialog() || waitCount <= 0)
            {
                yield return new WaitForSeconds(WAIT_TIME);
                waitCount++;
            }

            _isShow = true;
            yield return StartCoroutine(_notificationAnimation.Exec(paramList));
            _isShow = false;

            Destroy(gameObject);
        }

        private void Update()
        {
            // The checks apply only while the animation is playing.
            if (_isShow)
            {
                if (UIManager.GetInstance().WebViewHelper.IsOpenWebViewDialog() || UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
                {
                    Destroy(gameObject);
                }
            }
        }

        private void OnDisable()
        {
            Destroy(gameObject);
        }
    }
}
