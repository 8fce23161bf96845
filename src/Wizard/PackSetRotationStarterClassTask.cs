/*
 * Sends a pack id and a class id to the server through SetParameter, which sets the request
 * parameters. Parse returns the base result unchanged and reads no response data.
 */
namespace Wizard
{
    public class PackSetRotationStarterClassTask : BaseTask
    {
        public class PackSetRotationStarterClassTaskParam : BaseParam
        {
            public int pack_id;
            public int class_id;
        }

        public PackSetRotationStarterClassTask()
        {
            this.type = ApiType.Type.PackSetRotationStarterClass;
        }

        public void SetParameter(int packId, int classId)
        {
            PackSetRotationStarterClassTaskParam taskSet = new PackSetRotationStarterClassTaskParam();
            taskSet.pack_id = packId;
            taskSet.class_id = classId;
            this.Params = taskSet;
        }

        protected override int Parse()
        {
            return base.Parse();
        }
    }
}
