/*
 * Shows a class's name and icon. SetClass looks up the class's master data by id, copies its name
 * into the label, styles the label by clan and picks the icon sprite for that clan.
 */
namespace Wizard
{
    using UnityEngine;

    public class ClassIconName : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelClassName;
        [SerializeField]
        private UISprite _spriteClassIcon;

        public void SetClass(int classId)
        {
            ClassCharacterMasterData classCharaPrmByClassId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classId, true);
            this._labelClassName.text = classCharaPrmByClassId._className;
            ClassCharaPrm.SetClassLabelSetting(this._labelClassName, classCharaPrmByClassId.clan);
            this._spriteClassIcon.spriteName = ClassCharaPrm.GetIconSpriteName(classCharaPrmByClassId.clan);
        }
    }
}
