using System.Collections.Generic;

namespace Wizard
{
    /// <summary>Deck helpers shared by deck editing and the rooms.</summary>
    public static class DeckUtil
    {
        /// <summary>
        /// The name a new deck gets: its class (and sub class, where the format has one), with a
        /// number after it when a deck of that name exists already ("Forestcraft 2").
        /// </summary>
        /// <param name="prefix">Put before the class name, or null.</param>
        public static string CreateDefaultDeckName(ClassSet classSet, bool isUseSubClassName, List<string> existingNames, Format format, string prefix)
        {
            string name = ClassCharaPrm.GetNameText(classSet.MainClass);
            if (isUseSubClassName && classSet.SubClass != CardBasePrm.ClanType.NONE && FormatBehaviorManager.GetDefaultBehaviour(format).UseSubClass)
            {
                name += "/" + ClassCharaPrm.GetNameText(classSet.SubClass);
            }
            if (!string.IsNullOrEmpty(prefix))
            {
                name = prefix + name;
            }
            if (existingNames == null || !existingNames.Contains(name))
            {
                return name;
            }
            int number = 2;
            while (existingNames.Contains(name + " " + number))
            {
                number++;
            }
            return name + " " + number;
        }
    }
}
