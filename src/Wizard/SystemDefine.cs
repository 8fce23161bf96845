/*
 * Compile-time settings read by name: server endpoints and schemes, locale and language
 * preference, frame-rate bounds, and the resource, asset bundle, sound and movie folder paths.
 */
using Cute;

namespace Wizard
{
  public class SystemDefine
  {
    public const string _applicationServerUrl = "app.example/game/";
    public const string _resourceServerUrl = "cdn.example/";
    public const string _deckBuilderUrl = "portal.example/api/v1/game_api/";
    public const CustomPreference.eSchemeType _scheme = CustomPreference.eSchemeType.Https;
    public const string _nodeServerScheme = "ws://";
    public const string _nodeWssServerScheme = "wss://";
    public const CustomPreference.eSchemeType _schemeCDN = CustomPreference.eSchemeType.Https;
    public const string _localePref = "Eng";
    public const string _languagePref = "Eng";
    /// <summary>
    /// The default frame rate equals the minimum of 30, and 60 is the upper bound.
    /// </summary>
    public const int _defaultFrameRate = 30;
    public const int _maxFrameRate = 60;
    public const int _minFrameRate = 30;
    public const string _resourceFolderRoot = "/_WizardResources/Resources/";
    public const string _assetBundleFolder = "AssetBundles/";
    public const string _soundFolder = "Sound/";
    public const string _movieFolder = "Movie/";
  }
}
