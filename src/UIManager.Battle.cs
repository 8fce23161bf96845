using Wizard.Battle.View.Vfx;

/// <summary>
/// The battle's use of the loading view: a vfx played behind the "now loading" overlay.
/// </summary>
public partial class UIManager
{
	/// <summary>
	/// Wraps vfx so the center loading shows while it plays (without the black back and the
	/// touch blocker) and closes when it ends.
	/// </summary>
	public VfxBase CreateNowLoadingVfx(VfxBase vfx)
	{
		return SequentialVfxPlayer.Create(
			InstantVfx.Create(() => createInSceneCenterLoading(true, true, false)),
			vfx,
			InstantVfx.Create(() => closeInSceneCenterLoading(false)));
	}
}
