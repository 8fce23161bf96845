/*
 * Fills one row of the boss rush ability choice. Init moves the given card object under
 * _abilityObjectTrans, routes the select button to the supplied callback, sets the name and the
 * converted description, and enables the keyword collider only when the raw ability text contains
 * keywords. After the text is set, the line graphics are sized from the label's line count and the
 * scroll view is reset to its start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;

namespace Wizard
{
    public class QuestBossRushAbilitySelectObject : MonoBehaviour
    {
        #region private member
        private List<string> _keywordsList = new List<string>();

        [SerializeField]
        private Transform _abilityObjectTrans;

        [SerializeField]
        private UIButton _selectButton;
        [SerializeField]
        private UILabel _abilityTextLabel;
        [SerializeField]
        private GameObject _keywordCollider;
        [SerializeField]
        private TextLineCreater _abilityTextLineCreater;
        [SerializeField]
        private UILabel _abilityNameLabel;

        [SerializeField]
        private UIScrollView _scrollView;
        #endregion

        #region public method

        public void Init(QuestBossRushSelectObjectInitParam initParam)
        {
            initParam.AbilityObject.SetParentAndResetPos(_abilityObjectTrans);

            // Assigned with =, so a repeat Init replaces the earlier select handler, while the
            // press and drag-start handlers in SetKeywordClick use += and pile up instead.
            UIEventListener.Get(_selectButton.gameObject).onClick = (go)=>
            {
                initParam.SelectButtonClickCallback();
            };

            SetAbilityDetailText(initParam.AbilityText);
            SetAbilityNameText(initParam);

            // Keywords come from the raw ability text, while the label shows the converted
            // description; the same raw text is also handed to CreateKeyPanel.
            _keywordsList = BattleKeywordInfoListMgr.GetKeywords(initParam.AbilityText).ToList();
            _keywordCollider.SetActive(_keywordsList.Count > 0);
            SetKeywordClick(initParam.AbilityText);

            // Counts the lines of the label's text as set by SetAbilityDetailText, so it must
            // follow that call.
            _abilityTextLineCreater.ShowLines(Global.GetTextLineCount(_abilityTextLabel.text), false);

            _scrollView.ResetPosition();
        }
        #endregion

        #region private method
        private void SetAbilityNameText(QuestBossRushSelectObjectInitParam param)
        {
            _abilityNameLabel.text = param.AbilityName;
            // The name label's style is chosen from the foil flag in the init param.
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_abilityNameLabel, param.IsFoil);
        }

        private void SetAbilityDetailText(string text)
        {
            _abilityTextLabel.SetWrapText(BattleCardBase.ConvertSkillDescriptionText(text, null, false, ""));
        }

        private void SetKeywordClick(string keywordStr)
        {
            var keyWordLabel = _abilityTextLabel;

            UIEventListener.Get(_keywordCollider).onClick = (_) =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
                BattlePlayerView.CreateKeyPanel(keywordStr, keyWordLabel);
            };

            UIEventListener.Get(_keywordCollider).onPress += (_, value) =>
            {
                BattlePlayerView.PressKeyWordColorChange(keyWordLabel, value);
            };

            // ドラッグが発生するとクリックが処理されなくなるので、それを利用してラベルのカラーを元に戻す
            UIEventListener.Get(_keywordCollider).onDragStart += (_) =>
            {
                BattlePlayerView.SetKeyWordLabelColor(keyWordLabel, "[ffcd45]");
            };
        }
        #endregion
    }
}
