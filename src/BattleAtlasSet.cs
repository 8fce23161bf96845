public partial class BattleAtlasSet : UIBase
{
	public override void onFirstStart()
	{
		base.onFirstStart();
	}

	public override void assetBundleEnd()
	{
		base.assetBundleEnd();
		// Starts the assetSetting coroutine only after the base assetBundleEnd handling has run.
		StartCoroutine(assetSetting());
	}
}
