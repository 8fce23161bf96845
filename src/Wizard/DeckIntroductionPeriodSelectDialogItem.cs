/*
 * Fills and animates one row of the deck series drumroll. OnInitialize reads the parent dialog's
 * task data at the row index, so the parent's task must be set before rows are initialised;
 * OnUpdate tints the icon and tilts it about the x axis by the given angle.
 */
namespace Wizard
{
    using UnityEngine;

    /// <summary>
    /// ドラムロール アイテムをカスタマイズ スクリプト
    /// </summary>
    public class DeckIntroductionPeriodSelectDialogItem : UtilityDrumrollItemCustomize
    {
        [SerializeField] DeckIntroductionPeriodSelectDialog _parent = null;
        [SerializeField] UISprite _icon = null;
        [SerializeField] UILabel _label = null;
        [SerializeField] FlexibleGrid _grid = null;

        public override void OnUpdate(float angle, Color32 color)
        {
            _icon.color = color;
            _icon.transform.localEulerAngles = Vector3.right * angle;
        }

        public override void OnInitialize(int index)
        {
            // 表示のオンオフを設定していく
            _icon.gameObject.SetActive(_parent.DeckIntroductionDeta.IsTimeSlipRotationList[index]);

            // 時代の名称を代入する
            _label.text = _parent.DeckIntroductionDeta.ResultDeckSeriesNameList[index];

            // 座標をセットする
            _grid.Reposition();
        }
    }
}
