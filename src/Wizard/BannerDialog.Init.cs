using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public partial class BannerDialog
	{
		/// <summary>Banners without a dialog whose title follows the page.</summary>
		public void Init(List<Texture> bannerTextureList, List<string> bannerTitleList)
		{
			Init(bannerTextureList, bannerTitleList, null);
		}
	}
}
