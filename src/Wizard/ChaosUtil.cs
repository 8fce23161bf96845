/*
 * Builds localized text keys for deck names and descriptions and looks them up in the system text
 * table.
 */
namespace Wizard
{
    public static class ChaosUtil
    {
        public static string GetDeckName(int chaosId, int chaosNum)
        {
            // The id is zero-padded to four digits; chaosId 7 with chaosNum 2 gives the suffix
            // _0007_2.
            return Data.SystemText.Get($"Chaos_DeckName_{chaosId:0000}_{chaosNum}");
        }

        public static string GetDeckDesc(int chaosId, int chaosNum)
        {
            return Data.SystemText.Get($"Chaos_DeckDesc_{chaosId:0000}_{chaosNum}");
        }

        public static string GetRoomDeckDesc(int chaosId, int chaosNum)
        {
            return Data.SystemText.Get($"Chaos_RoomDeckDesc_{chaosId:0000}_{chaosNum}");
        }
    }
}
