/*
 * Reads shared scenario parameters from CSV text. In each row the first cell names a parameter by
 * its numeric index and the second cell gives its value. The constructor builds a table of setter
 * lambdas indexed by that number, then walks the parsed rows and calls the setter at each row's
 * index. Rows may therefore come in any order, and a later row with the same index overwrites an
 * earlier one. A property whose row never appears keeps its default of zero. Floats are parsed
 * with the invariant culture, so a decimal point is read the same way under every locale.
 */
using System.Globalization;

namespace Wizard.Scenario2.MasterData
{
	/// <summary>
	/// 共通モード用のパラメータ定義マスターデータ
	/// </summary>
	public class CommonParamMasterData
	{
		/// <summary>
		/// デフォルトのタイプライター速度
		/// </summary>
		/// <value>デフォルトのタイプライター速度</value>
		public int DefaultTypewriterSpeed { get; private set; }

		/// <summary>
		/// デフォルトのBGMボリューム
		/// </summary>
		/// <value>デフォルトのBGMボリューム</value>
		public float DefaultBgmVolume { get; private set; }

		/// <summary>
		/// デフォルトの環境音ボリューム
		/// </summary>
		/// <value>デフォルトの環境音ボリューム</value>
		public float DefaultEnvSoundVolume { get; private set; }

		/// <summary>
		/// デフォルトの動画ボリューム
		/// </summary>
		/// <value>デフォルトの動画ボリューム</value>
		public float DefaultMovieVolume { get; private set; }

		/// <summary>
		/// 冒頭でBGMを流すときのデフォルトのフェードインの秒数 
		/// </summary>
		/// <value>冒頭でBGMを流すときのデフォルトのフェードインの秒数</value>
		public float DefaultBgmFadeInTimeWhenPlayTop { get; private set; }

		/// <summary>
		/// テキスト中でBGMを流すときのデフォルトのフェードインの秒数
		/// </summary>
		/// <value>テキスト中でBGMを流すときのデフォルトのフェードインの秒数</value>
		public float DefaultBgmFadeInTimeWhenPlayMiddle { get; private set; }

		/// <summary>
		/// デフォルトのBGMのフェードアウトの秒数
		/// </summary>
		/// <value>デフォルトのBGMのフェードアウトの秒数</value>
		public float DefaultBgmFadeOutTime { get; private set; }

		/// <summary>
		/// デフォルトのBGMのクロスフェードアウトの秒数
		/// </summary>
		/// <value>デフォルトのBGMのクロスフェードアウトの秒数</value>
		public float DefaultBgmCrossFadeOutTime { get; private set; }

		/// <summary>
		/// デフォルトのBGMのクロスフェードインの秒数
		/// </summary>
		/// <value>デフォルトのBGMのクロスフェードインの秒数</value>
		public float DefaultBgmCrossFadeInTime { get; private set; }

		/// <summary>
		/// デフォルトの環境音のフェードインの秒数
		/// </summary>
		/// <value>デフォルトの環境音のフェードインの秒数</value>
		public float DefaultEnvSoundFadeInTime { get; private set; }

		/// <summary>
		/// デフォルトの環境音のフェードアウトの秒数
		/// </summary>
		/// <value>デフォルトの環境音のフェードアウトの秒数</value>
		public float DefaultEnvSoundFadeOutTime { get; private set; }

		/// <summary>
		/// デフォルトのボイスのフェードアウトの秒数
		/// </summary>
		/// <value>デフォルトのボイスのフェードアウトの秒数</value>
		public float DefaultVoiceFadeOutTime { get; private set; }

		/// <summary>
		/// デフォルトのSEのフェードアウトの秒数
		/// </summary>
		/// <value>デフォルトのSEのフェードアウトの秒数</value>
		public float DefaultSeFadeOutTime { get; private set; }

		/// <summary>
		/// デフォルトの3Dカメラの視野角
		/// </summary>
		/// <value>デフォルトの3Dカメラの視野角</value>
		public float Default3dCameraFieldOfView { get; private set; }

		/// <summary>
		/// デフォルトの3Dカメラのニアクリップ値
		/// </summary>
		/// <value>デフォルトの3Dカメラのニアクリップ値</value>
		public float Default3dCameraNearClip { get; private set; }

		/// <summary>
		/// デフォルトの3Dカメラのファークリップ値
		/// </summary>
		/// <value>デフォルトの3Dカメラのファークリップ値</value>
		public float Default3dCameraFarClip { get; private set; }

		/// <summary>
		/// 背景画像の拡大率
		/// </summary>
		/// <value>背景画像の拡大率</value>
		public float BackgourndScale { get; private set; }

		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		/// <param name="originalData">もととなるデータ</param>
		public CommonParamMasterData(string originalData)
		{
			// Each entry's position in this array is the row index used in the data, so the entry
			// order must match the parameter numbering. For example, the row "2,0.8" runs the
			// third lambda and sets DefaultBgmVolume to 0.8. Indexes 0, 17 and 18 map to empty
			// lambdas, so those rows are read but change nothing. Inserting or removing an entry
			// would shift every later parameter onto the wrong property.
			var setValueAction = new System.Action<string>[]
			{
				(value => {}), // 0はコメント列なので弾く
				(value => DefaultTypewriterSpeed = int.Parse(value)),
				(value => DefaultBgmVolume = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultEnvSoundVolume = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultMovieVolume = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultBgmFadeInTimeWhenPlayTop = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultBgmFadeInTimeWhenPlayMiddle = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultBgmFadeOutTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultBgmCrossFadeOutTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultBgmCrossFadeInTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultEnvSoundFadeInTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultEnvSoundFadeOutTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultVoiceFadeOutTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => DefaultSeFadeOutTime = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => Default3dCameraFieldOfView = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => Default3dCameraNearClip = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => Default3dCameraFarClip = float.Parse(value, CultureInfo.InvariantCulture)),
				(value => {}), // 17はduration列なので弾く
				(value => {}), // 18はfadeType列なので弾く
				(value => BackgourndScale = float.Parse(value, CultureInfo.InvariantCulture)),
			};
			
			// The rows come back as non-generic objects. Each one is cast directly to ArrayList
			// below, so a row of any other type throws InvalidCastException.
			var lines = Cute.Utility.ConvertCSV(originalData, true);
			
			foreach (var line in lines)
			{
				var values = ((System.Collections.ArrayList)line).ToArray(typeof(string)) as string[];
				
				// An index below 0 or above 19 falls outside the setter table and throws
				// IndexOutOfRangeException. A non-numeric first cell makes int.Parse throw. Either
				// way, one bad row aborts the whole construction.
				var index = int.Parse(values[0]);
				// Only the second cell is used as the value; any further cells in the row are
				// ignored.
				var value = values[1];
				
				setValueAction[index](value);
			}
		}
	}
}
