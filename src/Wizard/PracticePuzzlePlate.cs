/*
 * Drives one practice puzzle plate. UpdateView copies a puzzle group's title, clear count and
 * flags into the labels, loads its thumbnail by group id, and wires the button to pass that same
 * data to the caller's select callback. A caller can also invoke UpdateSelectSpriteVisible on its
 * own to move the selection highlight without rebuilding the plate.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 自主制作のプレートの当たり判定
    /// </summary>
    public class PracticePuzzlePlate : MonoBehaviour
    {
        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UIButton _button;

        [SerializeField]
        private UILabel _clearCountLabel;

        [SerializeField]
        private UITexture _plateTexture;

        [SerializeField]
        private GameObject _selectSprite;

        [SerializeField]
        private GameObject _alreadyClear;

        [SerializeField]
        private TweenAlpha _selectSpriteTween;

		[SerializeField] 
		private GameObject _missionTarget;

		public PracticePuzzleData PuzzleData { get; private set; }

        public void UpdateView(PracticePuzzleData data, System.Action<PracticePuzzleData> onSelect, bool isSelected)
        {
            PuzzleData = data;

            _title.text = data.Title;
            _clearCountLabel.text = string.Format("{0}/{1}", data.CurrentClearCount, data.MaxClearCount);
            _alreadyClear.gameObject.SetActive(data.IsClear);
            // Exactly one of the clear mark and the current/max count label is visible: 2/4 shows
            // the count, while 4/4 shows the clear mark.
            _clearCountLabel.gameObject.SetActive(!data.IsClear);
            _missionTarget.SetActive(data.IsMissionTarget);
            _plateTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetPlateTexturePath(data, true), true);
            UpdateSelectSpriteVisible(isSelected);
		
            // Assigning onClick replaces any earlier handler, so a reused plate reports only its
            // latest data.
            UIEventListener.Get(_button.gameObject).onClick = g => onSelect.Call(data);
        }

        /// <summary>
        /// 自主制作のプレートのテクスチャへのパス
        /// </summary>
        public static string GetPlateTexturePath(PracticePuzzleData data, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.GroupdId.ToString(), Cute.ResourcesManager.AssetLoadPathType.PracticePuzzleThumbnail, isFetch);
        }
        
        public void UpdateSelectSpriteVisible(bool visible)
        {
            _selectSprite.SetActive(visible);
            if (visible)
            {
                _selectSpriteTween.PlayPingPong();
            }
        }
    }
}
