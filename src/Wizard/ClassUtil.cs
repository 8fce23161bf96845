/*
 * Decides whether a card counts as main class or sub class for a deck's class pair. ClassSet holds
 * the pair as main and sub clan, and GetClassType reads the sub clan. GetClassType returns None
 * unless the set exists, has a sub clan, the format's default behaviour enables sub classes and
 * the format is Crossover. Swap exchanges the two clans in place.
 */
using UnityEngine;

namespace Wizard
{
    public class ClassUtil
    {
        public static ClassType GetClassType(CardParameter cardParam, Format format, ClassSet classSet)
        {
            if (classSet == null
                || classSet.SubClass == CardBasePrm.ClanType.NONE
                || !FormatBehaviorManager.GetDefaultBehaviour(format).UseSubClass)
            {
                return ClassType.None;
            }

            // Only Crossover splits cards; any other format that passes the check above still gets
            // None. Example: a card whose clan equals SubClass gives SubClass, and every other
            // clan, even one that is not MainClass, gives MainClass.
            if (format == Format.Crossover)
            {
                if (cardParam.Clan != classSet.SubClass)
                {
                    return ClassType.MainClass;
                }
                else
                {
                    return ClassType.SubClass;
                }
            }
            else
            {
                return ClassType.None;
            }
        }
    }

    /// <summary>
    /// クラスセット
    /// </summary>
    public class ClassSet
    {
        public CardBasePrm.ClanType MainClass;
        public CardBasePrm.ClanType SubClass;

        public ClassSet(CardBasePrm.ClanType mainClass, CardBasePrm.ClanType subClass)
        {
            this.MainClass = mainClass;
            this.SubClass = subClass;
        }

        public ClassSet(CardBasePrm.ClanType mainClass)
            : this(mainClass, CardBasePrm.ClanType.NONE)
        {
        }

        public ClassSet(int mainClassId, int subClassId)
        {
            this.MainClass = (CardBasePrm.ClanType)mainClassId;
            // An id of 0 becomes NONE, so a deck without a sub class fails the first check in
            // GetClassType; the main id is cast as given.
            if (subClassId == 0)
            {
                this.SubClass = CardBasePrm.ClanType.NONE;
            }
            else
            {
                this.SubClass = (CardBasePrm.ClanType)subClassId;
            }
        }

        /// <summary>
        /// Afterwards GetClassType compares cards against the former main clan.
        /// </summary>
        public void Swap()
        {
            CardBasePrm.ClanType tmp = this.MainClass;
            this.MainClass = this.SubClass;
            this.SubClass = tmp;
        }
    }
}
