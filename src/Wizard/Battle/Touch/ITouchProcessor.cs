/*
 * Touch handling runs Start, then Update each tick with the camera, then End; CheckIsEnd reports
 * completion.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public interface ITouchProcessor
	{
		VfxBase Start();

		VfxBase Update(float dt, UnityEngine.Camera camera);

		VfxWith<ITouchProcessor> End();

		bool CheckIsEnd();
	}
}
