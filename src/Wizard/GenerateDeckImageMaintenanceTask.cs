/*
 * Task that sets only its API type; it has no parameters and relies fully on BaseTask.
 */
using LitJson;

namespace Wizard
{
	public class GenerateDeckImageMaintenanceTask : BaseTask
	{
		public GenerateDeckImageMaintenanceTask()
		{
			type = ApiType.Type.GenerateDeckImageMaintenance;
		}
	}
}
