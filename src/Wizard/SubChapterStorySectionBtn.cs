/*
 * Sets up one button in a sub-chapter list, either for reading a single sub-chapter (UnitRead) or
 * for reading all of them (AllRead). Both load an "_off" and an "_on" texture from a base path,
 * show the "_off" image and, unless a maintenance case applies, set the title and register click
 * and press handlers. Maintenance greys the button and shows a placeholder title without
 * registering any handler. Pressing swaps to the "_on" image until the left mouse button is
 * released.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// サブチャプター(ユニット読み)の選択ボタン
    /// </summary>
	public class SubChapterStorySectionBtn : MonoBehaviour
    {
        // クリア状況のロールラベル
        [SerializeField] private UILabel _clearLabel;

        // タイトルラベル
        [SerializeField] private UILabel _titleLabel;

        // ボタン風の画像テクスチャ
        [SerializeField] private UITexture _btnTexture;

        // 画像の差し替え用に保持する変数
        private Texture _textureNormalImage;
        /// <summary>
        /// Shown by OnPressImage while the button is held.
        /// </summary>
        private Texture _texturePressImage;

        /// @brief UNIT READのボタン設定
        /// <param name="data">表示する情報</param>
        /// <param name="subChapterData">サブチャプターデータ</param>
        /// <param name="unitReadAction">UNIT READで呼ぶ処理</param>
        public void UnitRead(ScenarioSummary.Data data, StoryChapterData.SubChapterData subChapterData, Action<StoryChapterData.SubChapterData> unitReadAction)
        {
            // クリア状況ラベル
            _clearLabel.text = Data.SystemText.Get("Common_0138");
            // The cleared label is shown only for the Cleared status, but its color is set for
            // every status.
            _clearLabel.gameObject.SetActive(subChapterData.ClearStatus == StoryChapterData.ChapterClearStatus.Cleared);
            AreaSelectUtility.SetClearLabelColor(_clearLabel, subChapterData.ClearStatus);

            // 画像の差し替え
            var resMgr = Toolbox.ResourcesManager;
            // Both textures are loaded once and kept so presses swap images without loading again.
            _textureNormalImage = resMgr.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(string.Format("{0}_off", subChapterData.BtnLoadPath), ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture, true));
            _texturePressImage = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(string.Format("{0}_on", subChapterData.BtnLoadPath), ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture, true));
            // The "_off" texture is shown before the maintenance check, so greyed buttons also get
            // their image.
            _btnTexture.mainTexture = _textureNormalImage;

            // 「ゲーム本編開始」や「未開始」の場合はメンテナンス表示にする
            if (subChapterData.IsMaintenanceChapter)
            {
                // Returning here leaves the button without click or press handlers.
                Maintenance();
                return;
            }

            // サブチャプトのタイトルラベル
            _titleLabel.text = data.Title;

            // UNIT READの操作処理
            UIEventListener.Get(base.gameObject).onClick += _ => { unitReadAction.Invoke(subChapterData); };

            // ボタンを押した際の画像変更
            UIEventListener.Get(gameObject).onPress += (_, __) => StartCoroutine(OnPressImage());
        }

        /// @brief ALL READのボタン設定
        /// <param name="allAction">ALL READで呼ぶ処理</param>
        /// <param name="allBtnPath">ボタンのタグのロードパス</param>
        /// <param name="isExistMaintenanceSubChapter">サブチャプに「準備中」を含むか</param>
        public void AllRead(Action allAction, string allBtnPath, bool isExistMaintenanceSubChapter)
        {
            // クリア状況ラベル
            _clearLabel.gameObject.SetActive(false);

            // 画像の差し替え
            var resMgr = Toolbox.ResourcesManager;
            // Same "_off"/"_on" naming as UnitRead, but based on allBtnPath.
            _textureNormalImage = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(string.Format("{0}_off", allBtnPath), ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture, true));
            _texturePressImage = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(string.Format("{0}_on", allBtnPath), ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture, true));
            _btnTexture.mainTexture = _textureNormalImage;

            // 「ゲーム本編開始」や「未開始」の場合はメンテナンス表示にする
            if (isExistMaintenanceSubChapter)
            {
                // One maintenance sub-chapter disables the read-all button.
                Maintenance();
                return;
            }

            // サブチャプトのタイトルラベル
            _titleLabel.text = Data.SystemText.Get("Story_0075");

            // ALL READの操作処理
            UIEventListener.Get(base.gameObject).onClick += _ => { allAction.Invoke(); };

            // ボタンを押した際の画像変更
            UIEventListener.Get(gameObject).onPress += (_, __) => StartCoroutine(OnPressImage());
        }

        /// <summary>
        /// メンテナンスボタンに変更する
        /// </summary>
        public void Maintenance()
        {
            // The whole button is greyed first, then the title label is passed false on its own,
            // so its grey state differs from the rest of the button.
            UIManager.SetObjectToGrey(this.gameObject, true);
            UIManager.SetObjectToGrey(_titleLabel.gameObject, false);
            // The placeholder text replaces any title set earlier.
            _titleLabel.text = Data.SystemText.Get("System_0022");
        }
        
        /// @brief Pressイベントのメソッド
        private IEnumerator OnPressImage()
        {
            _btnTexture.mainTexture = _texturePressImage;
            // Checked once per frame; the image returns to normal on the first frame the left
            // mouse button is no longer held.
            while (Input.GetMouseButton(0))
            {
                yield return null;
            }
            _btnTexture.mainTexture = _textureNormalImage;
        }
    }
}
