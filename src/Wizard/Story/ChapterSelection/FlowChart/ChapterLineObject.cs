using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    /// <summary>
    /// チャプター選択生成用のライン
    /// </summary>
    public class ChapterLineObject : MonoBehaviour
    {
        [SerializeField]
        UITexture _lineFrame;

        [SerializeField]
        UITexture _lineInside;

        /// <summary> 進捗バー全体のサイズ取得 </summary>
        public int Height { get { return _lineFrame.height; } }

        /// <summary> 現在の進捗のサイズ取得 </summary>
        public int InsideHeight { get { return _lineInside.height; } }

        /// <summary> 画像の横幅取得 </summary>
        public int Width { get { return _lineFrame.width; } }

        /// <summary> 現在の進捗の座標取得 </summary>
        public Vector2 Pos { get { return _lineFrame.transform.localPosition; } }


        /// <summary>
        /// テクスチャの指定
        /// </summary>
        /// <param name="frameTexture"> ラインの枠テクスチャ </param>
        /// <param name="insideTexture"> ラインの中身テクスチャ </param>
        public void SetTextures(Texture frameTexture, Texture insideTexture)
        {
            _lineFrame.mainTexture = frameTexture;

            // A null inside texture leaves the current inside texture in place, while the frame
            // texture is always replaced, even with null.
            if (insideTexture != null)
            {
                _lineInside.mainTexture = insideTexture;
            }
        }

        /// <summary>
        /// ラインサイズの調整
        /// </summary>
        /// <param name="w"> (int)横 </param>
        /// <param name="h"> (int)縦 </param>
        public void SetDimensions(int w, int h)
        {
            // Frame and inside are resized together; call SetInsideDimensions afterwards to set a
            // partial progress size.
            _lineFrame.SetDimensions(w, h);
            _lineInside.SetDimensions(w, h);
        }

        /// <summary>
        /// 中身の進捗のサイズ指定
        /// </summary>
        /// <param name="w"> (int)進捗バーの横 </param>
        /// <param name="h"> (int)進捗バーの縦 </param>
        public void SetInsideDimensions(int w, int h)
        {
            _lineInside.SetDimensions(w, h);
        }

        /// <summary>
        /// 中身の進捗の高さ指定
        /// </summary>
        /// <param name="h"> (int)進捗バーの高さ </param>
        public void SetInsideHeight(int h)
        {
            _lineInside.height = h;
            // A height of zero or less hides the widget instead of drawing a zero-height texture.
            _lineInside.gameObject.SetActive(h > 0);
        }

        public void SetFrameHeight(int h)
        {
            _lineFrame.height = h;
            _lineFrame.gameObject.SetActive(h > 0);
        }

        /// <summary>
        /// Any type not listed in the switch changes nothing.
        /// </summary>
        public void SetHeightWithAnimationType(int h, NextChapterLine.LineAnimationType type)
        {
            switch (type)
            {
                case NextChapterLine.LineAnimationType.Both:
                    SetHeight(h);
                    break;
                case NextChapterLine.LineAnimationType.FrameOnly:
                    SetFrameHeight(h);
                    break;
                case NextChapterLine.LineAnimationType.InsideOnly:
                    SetInsideHeight(h);
                    break;
            }
        }

        /// <summary>
        /// ラインの進捗全体の高さ指定
        /// </summary>
        /// <param name="h"> 高さ </param>
        public void SetHeight(int h)
        {
            _lineInside.height = h;
            _lineFrame.height = h;
            // Both parts hide when h is not positive, matching SetInsideHeight and SetFrameHeight.
            _lineInside.gameObject.SetActive(h > 0);
            _lineFrame.gameObject.SetActive(h > 0);
        }

        /// <summary>
        /// 進捗全体の座標指定
        /// </summary>
        /// <param name="x"> </param>
        /// <param name="y"> </param>
        public void SetPos(float x, float y)
        {
            // Both parts take the same local position; SetPosInside can offset the inside
            // afterwards.
            _lineFrame.transform.localPosition = new Vector3(x, y, 0);
            _lineInside.transform.localPosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// 中身の進捗の座標指定
        /// </summary>
        /// <param name="x"> </param>
        /// <param name="y"> </param>
        public void SetPosInside(float x, float y)
        {
            _lineInside.transform.localPosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// ラインの進捗全体の表示/非表示
        /// </summary>
        /// <param name="active"> true : 表示, false : 非表示 </param>
        public void SetActive(bool active)
        {
            _lineFrame.gameObject.SetActive(active);
            _lineInside.gameObject.SetActive(active);
        }

        /// <summary>
        /// ラインの中身の進捗の表示/非表示
        /// </summary>
        /// <param name="active"> true : 表示, false : 非表示 </param>
        public void SetInsideActive(bool active)
        {
            _lineInside.gameObject.SetActive(active);
        }

        public void SetActiveWithAnimationType(bool active, NextChapterLine.LineAnimationType type)
        {
            switch (type)
            {
                case NextChapterLine.LineAnimationType.Both:
                // FrameOnly still toggles the inside too, since SetActive switches both parts.
                case NextChapterLine.LineAnimationType.FrameOnly:
                    SetActive(active);
                    break;
                case NextChapterLine.LineAnimationType.InsideOnly:
                    SetInsideActive(active);
                    break;
            }
        }

        /// <summary>
        /// UITextureのPivotを強制させる
        /// </summary>
        /// <param name="type"> </param>
        public void SetRawPivot(UIWidget.Pivot type)
        {
            // Sets rawPivot on both widgets so they pivot the same way and resizing them stays
            // aligned.
            _lineFrame.rawPivot = type;
            _lineInside.rawPivot = type;
        }

        public void SetRotation(Quaternion rotation)
        {
            // Sets world rotation, not local, so the parent's rotation does not add to it.
            _lineFrame.transform.rotation = rotation;
            _lineInside.transform.rotation = rotation;
        }
    }

}
