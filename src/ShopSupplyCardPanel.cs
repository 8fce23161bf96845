using UnityEngine;
using Wizard;

/// <summary>
/// The "supplies" card panel of the home screen's shop page (sleeves and leader skins). While a
/// collaboration sells sleeves or skins it shows the collaboration's picture instead of the
/// usual one.
/// </summary>
public class ShopSupplyCardPanel : MyPageCardPanel
{
    [SerializeField]
    private string _specialFilePath = string.Empty;

    private bool _isSpecialAttached;

    /// <summary>The collaboration picture is in use (as the home answer said last).</summary>
    public bool IsSpecialMode
    {
        get
        {
            ShopNotification sn = Data.MyPageNotifications.data.ShopNotification;
            return !string.IsNullOrEmpty(_specialFilePath) && (sn.AppealSleeve.IsCollaborationPanel || sn.AppealLeaderSkin.IsCollaborationPanel);
        }
    }

    public bool IsLoadedSpecialCardPanelResource
    {
        get { return _isSpecialAttached && Texture.mainTexture != null; }
    }

    public bool IsLoadedDefaultCardPanelResource
    {
        get { return !_isSpecialAttached && Texture.mainTexture != null; }
    }

    public override string GetResourcePath(bool isfetch)
    {
        _isSpecialAttached = IsSpecialMode;
        string file = _isSpecialAttached ? _specialFilePath : FilePath;
        return Cute.Toolbox.ResourcesManager.GetAssetTypePath(file, Cute.ResourcesManager.AssetLoadPathType.CardMenu, isfetch);
    }
}
