using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The user's crystals and the emblem and country pictures of the user's profile: loaded
	/// once by id and size, then put on the screens' textures.
	/// </summary>
	public partial class PlayerStaticData
	{
		public enum EmblemTexSize
		{
			S,
			M,
		}

		public enum CountryTexSize
		{
			S,
			M,
		}

		private static readonly Dictionary<string, Texture> _profileTextures = new Dictionary<string, Texture>();

		public static int UserCrystalCount
		{
			get { return GetHaveUserGoods(UserGoods.Type.Crystal, 0); }
		}

		private static Cute.ResourcesManager.AssetLoadPathType EmblemPathType(EmblemTexSize size)
		{
			return size == EmblemTexSize.S ? Cute.ResourcesManager.AssetLoadPathType.Emblem_S : Cute.ResourcesManager.AssetLoadPathType.Emblem_M;
		}

		private static Cute.ResourcesManager.AssetLoadPathType CountryPathType(CountryTexSize size)
		{
			return size == CountryTexSize.S ? Cute.ResourcesManager.AssetLoadPathType.Country_S : Cute.ResourcesManager.AssetLoadPathType.Country_M;
		}

		/// <summary>
		/// The picture of the name in the given kind of path, loaded once through the game's
		/// resources manager (the one in the scene); null while it is not up.
		/// </summary>
		private static Texture LoadProfileTexture(string name, Cute.ResourcesManager.AssetLoadPathType type)
		{
			Cute.ResourcesManager manager = Object.FindObjectOfType<Cute.ResourcesManager>();
			if (manager == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			string path = manager.GetAssetTypePath(name, type, true);
			Texture texture;
			if (!_profileTextures.TryGetValue(path, out texture) || texture == null)
			{
				texture = manager.LoadObject<Texture>(path, true, false);
				_profileTextures[path] = texture;
			}
			return texture;
		}

		/// <summary>
		/// Loads the user's emblem in both sizes, so the screens can put it on at once.
		/// </summary>
		public static void LoadUserEmblemTexture()
		{
			LoadProfileTexture(UserEmblemID.ToString(), EmblemPathType(EmblemTexSize.S));
			LoadProfileTexture(UserEmblemID.ToString(), EmblemPathType(EmblemTexSize.M));
		}

		public static void LoadUserCountryTexture()
		{
			LoadProfileTexture(UserCountryCode, CountryPathType(CountryTexSize.S));
			LoadProfileTexture(UserCountryCode, CountryPathType(CountryTexSize.M));
		}

		public static void AttachUserEmblemTexture(UITexture texture, EmblemTexSize size)
		{
			if (texture != null)
			{
				texture.mainTexture = LoadProfileTexture(UserEmblemID.ToString(), EmblemPathType(size));
			}
		}

		public static void AttachUserCountryTexture(UITexture texture, CountryTexSize size)
		{
			if (texture != null)
			{
				texture.mainTexture = LoadProfileTexture(UserCountryCode, CountryPathType(size));
			}
		}
	}
}
