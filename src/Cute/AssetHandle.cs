namespace Cute
{
	//! アセットハンドル: one entry of the asset manifest and its local state.
	public class AssetHandle
	{
		public string AssetName { get; private set; }
		//! マニフェスト上のサイズ (bytes).
		public long manifestDataSize;
		//! 小画質リソースのサイズ (bytes); 0 when the asset has no small variant.
		public long smallDataSize;
		public string Category = "";
		public bool IsSmallResourceOnly;
		//! 複数ハンドル無視 (fonts and other assets shared by every scene).
		public bool isMultipleHandleIgnorAsset;
		public bool IsDownloaded { get; set; }

		public AssetHandle(string assetName, long size)
		{
			AssetName = assetName;
			manifestDataSize = size;
		}

		//! 再ダウンロードが必要か: listed in the manifest for the chosen quality and not saved yet.
		public bool isReDownloadAsset(bool isNormalResource)
		{
			if (IsDownloaded)
			{
				return false;
			}
			return isNormalResource ? manifestDataSize > 0 : (smallDataSize > 0 || IsSmallResourceOnly);
		}

		public long GetSize(bool isNormalResource)
		{
			return isNormalResource || smallDataSize <= 0 ? manifestDataSize : smallDataSize;
		}
	}
}
