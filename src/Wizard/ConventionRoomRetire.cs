/*
 * Sends the EventRoomRetire request; its Parse only returns the base result, adding no handling of
 * its own.
 */
namespace Wizard
{
    public class ConventionRoomRetire : BaseTask
    {
        public ConventionRoomRetire()
        {
            type = ApiType.Type.EventRoomRetire;
        }

        protected override int Parse()
        {
            return base.Parse();
        }
    }
}
