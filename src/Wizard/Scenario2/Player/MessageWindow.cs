/*
 * Drives the on-screen message window. It takes an IMessageWindowData, clears the window, then
 * shows an optional speaker name and the message text in a colour chosen by data kind, revealed by
 * a typewriter whose speed comes from the data or from the default set by Init. Awake wires the
 * typewriter's finish event to OnFinishTypewriter and hides the end icons and the auto-reading
 * label. Start clears the window, applies the game font to the name label and, for alphabet
 * languages, enlarges the layout. Init must run before any SetData whose data has no speed;
 * StartTypewriter then plays the reveal and FinishTypewriter skips to the end.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.Scenario2.Player.MessageWindowData;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// メッセージウィンドウ
    /// </summary>
    public class MessageWindow : MonoBehaviour
    {
        /// <summary>
        /// Shared instance passed to SetData to blank the window, since the EmptyData case does
        /// nothing beyond the initial clear.
        /// </summary>
        public static readonly EmptyData EMPTY_DATA = new EmptyData();

        /// <summary>
        /// Layout values written by ExpandWindowWidth and ExpandWindowHeight; they overwrite the
        /// prefab's sizes and positions for alphabet languages.
        /// </summary>
        private static readonly int EXPANSION_WINDOW_SPRITE_HEIGHT = 284;
        private static readonly int EXPANSION_NAME_BOX_POS_X = -481;
        private static readonly int EXPANSION_NAME_BOX_POS_Y = 194;
        private static readonly int EXPANSION_MESSAGE_LABEL_POS_Y = 180;
        private static readonly int EXPANSION_MESSAGE_LABEL_WIDTH = 860;
        private static readonly int EXPANSION_MESSAGE_LABEL_HEIGHT = 170;
        private static readonly int EXPANSION_MESSAGE_LABEL_SPACING_Y = 10;
        private static readonly int MIN_NAME_UNDERLINE_WIDTH = 200;
        private static readonly int DIFF_NAME_UNDERLINE_AND_LABEL_WIDTH = 48;
        private static readonly int BORDER_NAME_LABEL_WIDTH = 168;

        private static readonly Color MESSAGE_TEXT_COLOR = new Color(1f, 253 / 255f, 235 / 255f);
        private static readonly Color NARRATION_TEXT_COLOR = MESSAGE_TEXT_COLOR;
        private static readonly Color VOICELESS_NARRATION_TEXT_COLOR = new Color(200 / 255f, 200 / 255f, 176 / 255f);

        [SerializeField]
        private UIWidget _widget;

        [SerializeField]
        private UISprite _windowSprite;

        [SerializeField]
        private GameObject _nameBox;

        [SerializeField]
        private UILabel _nameLabel;

        [SerializeField]
        private UISprite _nameUnderlineSprite;

        [SerializeField]
        private UILabel _messageLabel;

        [SerializeField]
        private TypewriterEffect _messageTypewriter;

        [SerializeField]
        private GameObject _messageEndIcon;

        [SerializeField]
        private GameObject _scenarioEndIcon;

        [SerializeField]
        private UILabel _autoReadingLabel;

        /// <summary>
        /// Characters per second used when the data carries no speed; it stays 0 until Init is
        /// called.
        /// </summary>
        private int _defaultTypewriterSpeed;

        public event Action OnStartTypewriter;
        public event Action OnFinishTypewriter;

        private void Awake()
        {
            //タイプライターを終わらせたときの処理
#pragma warning disable CS0618
            EventDelegate.Set(_messageTypewriter.onFinished, new EventDelegate(() => OnFinishTypewriter.Call()));
#pragma warning restore CS0618

            SetMessageEndIconActive(false);
            SetScenarioEndIconActive(false);
            SetAutoReadingLabelActive(false);
        }

        private void Start()
        {
            //遅延初期化の項目があるのでここでクリアする
            ClearWindow();
            ApplyFont(_nameLabel);
            AdjustWindowSize();
        }

        //ビットマップフォントが無い場合はゲーム用フォントを適用する
        private static void ApplyFont(UILabel label)
        {
            // The font is replaced only when the label has no bitmap font and is not already using
            // Global.GAME_FONT.
            if (label.bitmapFont == null && label.trueTypeFont != Global.GAME_FONT)
            {
                label.trueTypeFont = Global.GAME_FONT;
            }
        }

        //言語に応じてウィンドウのサイズを調整する
        private void AdjustWindowSize()
        {
            //英語以外は調整不要
            if (!Global.IsAlphabetLanguage())
            {
                return;
            }
            // English gets both the wider and the taller layout, while other alphabet languages
            // only get the taller window.
            if (Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Eng.ToString())
            {
                ExpandWindowWidth();
                ExpandWindowHeight();
            }
            else
            {
                ExpandWindowHeight();
            }
        }

        //ウィンドウを横に拡張する
        private void ExpandWindowWidth()
        {
            UIUtil.SetPositionX(_nameBox.transform, EXPANSION_NAME_BOX_POS_X);
            _messageLabel.width = EXPANSION_MESSAGE_LABEL_WIDTH;
        }

        //ウィンドウを縦に拡張する
        private void ExpandWindowHeight()
        {
            _windowSprite.height = EXPANSION_WINDOW_SPRITE_HEIGHT;
            UIUtil.SetPositionY(_nameBox.transform, EXPANSION_NAME_BOX_POS_Y);
            UIUtil.SetPositionY(_messageLabel.transform, EXPANSION_MESSAGE_LABEL_POS_Y);
            _messageLabel.spacingY = EXPANSION_MESSAGE_LABEL_SPACING_Y;
            _messageLabel.height = EXPANSION_MESSAGE_LABEL_HEIGHT;
        }

        public void SetCustomizedActive(bool isActive)
        {
            // Hides through the widget's alpha, so the window's objects and typewriter stay active
            // while invisible.
            _widget.alpha = isActive ? 1f : 0f;
        }

        public void Init(int defaultTypewriterSpeed)
        {
            _defaultTypewriterSpeed = defaultTypewriterSpeed;
        }

        //表示内容を完全に消去する
        private void ClearWindow()
        {
            // The typewriter is finished before the text is cleared, because FinishTypewriter only
            // acts while the label still has text.
            _nameBox.SetActive(false);
            FinishTypewriter();
            _messageLabel.text = null;
            _messageLabel.alpha = 0;
            _messageTypewriter.IsSetAlpha = true;
        }

        public void SetData(IMessageWindowData data)
        {
            // Every SetData starts from a cleared window, so the name box stays hidden unless the
            // new data is a MessageData with a non-empty name.
            ClearWindow();

            switch (data)
            {
                case EmptyData x:
                    break;
                case MessageData x:
                    SetData(x);
                    break;
                case NarrationData x:
                    SetData(x);
                    break;
                case VoicelessNarrationData x:
                    SetData(x);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(data));
            }
        }

        private void SetData(MessageData data)
        {
            SetNameText(data.NameText);
            SetMessageText(data.MessageText, MESSAGE_TEXT_COLOR, data.TypewriterSpeed);
        }

        private void SetData(NarrationData data)
        {
            SetMessageText(data.MessageText, NARRATION_TEXT_COLOR, data.TypewriterSpeed);
        }

        private void SetData(VoicelessNarrationData data)
        {
            SetMessageText(data.MessageText, VOICELESS_NARRATION_TEXT_COLOR, data.TypewriterSpeed);
        }

        private void SetNameText(string text)
        {
            //名前が無い場合はボックスを表示しない
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            _nameBox.SetActive(true);
            _nameLabel.text = text;

            //名前ラベルの幅に下線枠幅を合わせる
            _nameUnderlineSprite.width = GetNameUnderlineWidth(_nameLabel.width);
        }

        /// <summary>
        /// Short names get a fixed underline and longer ones follow the label. Widths of 150 or 168
        /// both give 200, while a width of 250 gives 250 + 48 = 298.
        /// </summary>
        private static int GetNameUnderlineWidth(int nameLabelWidth)
        {
            //名前が短いときは下線枠を最小幅で表示する
            if (nameLabelWidth <= BORDER_NAME_LABEL_WIDTH)
            {
                return MIN_NAME_UNDERLINE_WIDTH;
            }

            return nameLabelWidth + DIFF_NAME_UNDERLINE_AND_LABEL_WIDTH;
        }

        private void SetMessageText(string text, Color textColor, int? typewriterSpeed)
        {
            _messageLabel.SetWrapText(text);
            _messageLabel.color = textColor;
            // A null speed falls back to the default; with no speed and a default of 30, the
            // reveal runs at 30 characters per second.
            _messageTypewriter.charsPerSecond = typewriterSpeed ?? _defaultTypewriterSpeed;
        }

        //表示アニメーション開始
        public void StartTypewriter()
        {
            //表示テキストがない場合、アニメーションは実施しない
            if (!string.IsNullOrEmpty(_messageLabel.text))
            {
                // OnStartTypewriter is raised before the reveal restarts and only when there is
                // text, so an empty window raises no start event.
                OnStartTypewriter.Call();
                _messageTypewriter.ResetToBeginning();
            }
        }

        //表示アニメーションスキップ
        public void FinishTypewriter()
        {
            //表示テキストがない場合、アニメーションは実施しない
            if (!string.IsNullOrEmpty(_messageLabel.text))
            {
                _messageTypewriter.Finish();
            }
        }

        //送りアイコンの表示制御
        public void SetMessageEndIconActive(bool isActive)
        {
            _messageEndIcon.SetActive(isActive);
        }

        //シナリオ終了アイコンの表示制御
        public void SetScenarioEndIconActive(bool isActive)
        {
            _scenarioEndIcon.SetActive(isActive);
        }

        //自動再生中ラベルの表示制御
        public void SetAutoReadingLabelActive(bool isActive)
        {
            _autoReadingLabel.gameObject.SetActive(isActive);
        }
    }
}
