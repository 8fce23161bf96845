/*
 * Renders one practice puzzle entry in a scroll list. UpdateView stores the puzzle data on the
 * plate, assigns a title texture whose asset name is built from the data's CharacterName, binds a
 * click callback that passes that same data back, and shows or hides a selection sprite.
 * GetPlateTexturePath is static so the owning screen can build the same path with isFetch false to
 * preload every plate's asset before plates load theirs with isFetch true.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// お試し「ナゾナゾ」・プレート
    /// </summary>
    public class PracticePuzzlePlate : ScrollViewPlateBase
    {
        /// <summary>
        /// 重なりを防ぐためプレートの後ろにおく
        /// </summary>
        public static Vector3 BGM_CHARACTER_POSITION = new Vector3(172, 0, 0);

        /// <summary>
        /// キャラクターのサイズ
        /// </summary>
        public static Vector3 CHARACTER_SCALE = new Vector3(2f,2f,2f);

        /// <summary>
        /// グループId
        /// </summary>
        private int _groupId;
        /// <summary>
        /// Set by UpdateView so the owning screen can compare each plate against its selected data
        /// by reference when moving the cursor.
        /// </summary>
        public PracticePuzzleData PuzzleData { get; private set; }

        [SerializeField]
        private UISprite _selectSprite;

        public static string GetPlateTexturePath(PracticePuzzleData puzzleData, bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath("mp_puzzle_title_" + puzzleData.CharacterName, ResourcesManager.AssetLoadPathType.UilangOtherTexture, isFetch);
        }
        public void UpdateView(PracticePuzzleData puzzleData, System.Action<PracticePuzzleData> onClickPlate, bool isSelected)
        {
            PuzzleData = puzzleData;

            // 背景テクスチャを取得する
            var backGroundTex = Toolbox.ResourcesManager.LoadObject(GetPlateTexturePath(puzzleData, true), true, false) as Texture;
            // _texture is inherited from the base class; the result is cast with as, so an object
            // that is not a Texture leaves mainTexture null instead of throwing.
            _texture.mainTexture = backGroundTex;

            // The lambda captures this call's puzzleData, so a plate that is filled again reports
            // the data from its latest UpdateView.
            ObjUtil.SetButtonCallback(gameObject, () =>
            {
                onClickPlate(puzzleData);
            });

            UpdateSelectSpriteVisible(isSelected);
        }

        public void UpdateSelectSpriteVisible(bool isVisible) {
            _selectSprite.gameObject.SetActive(isVisible);
        }
    }
}
