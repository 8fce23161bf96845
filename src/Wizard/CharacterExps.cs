/*
 * Computes how far a class character has progressed through its current level, from the stored
 * total experience and the loaded level table.
 */
using UnityEngine;

namespace Wizard
{
    public class CharacterExps
    {
        public int ClassLv = 0;
        public int ExpInCurrentLv = 0;
        public int MaxExpInCurrentLv = 0;
        public float ExpRatioInCurrentLv = 0.0f;
        public int ExpRequiredInLvUp = 0;

        public static CharacterExps GetClassCharacterExps(int selectClass)
        {
            CharacterExps ret = new CharacterExps();
            ClassCharaPrm classCharaPrm = GameMgr.GetIns().GetDataMgr().GetClassPrm(selectClass);
            int currentLv = classCharaPrm.GetClassCharaLv();
            // The table is read with level 1 at index 0, so the level must be at least 1.
            ClassCharaExp classCharaExp = Data.Load.data._classCharaExpList[currentLv - 1];
            ret.ClassLv = currentLv;
            // Example: at level 3 with accumulate_exp 300, necessary_exp 150 and a total of 200,
            // this gives 200 - 150 = 50. The ratio is then 50/150 and 100 is still required.
            ret.ExpInCurrentLv = classCharaPrm.GetClassCharaExp() - (classCharaExp.accumulate_exp - classCharaExp.necessary_exp);
            ret.MaxExpInCurrentLv = classCharaExp.necessary_exp;
            // A necessary_exp of zero counts as a full bar and avoids a division by zero.
            ret.ExpRatioInCurrentLv = classCharaExp.necessary_exp > 0 ? (float)ret.ExpInCurrentLv / (float)ret.MaxExpInCurrentLv : 1;
            ret.ExpRequiredInLvUp = Mathf.Max(0, ret.MaxExpInCurrentLv - ret.ExpInCurrentLv);
            return ret;
        }
    }
}
