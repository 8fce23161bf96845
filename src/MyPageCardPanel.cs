/*
 * Base behaviour for a My Page menu card panel. It loads the panel texture through the resource
 * manager, greys the panel out with an overlay plate during maintenance, and saves and restores
 * the panel's local position. Maintenance is checked only when enabled in the inspector or by
 * assigning MaintenanceType.
 */
using UnityEngine;

public partial class MyPageCardPanel : MonoBehaviour
{
	[SerializeField]
	private UITexture _texture;

	[SerializeField]
	private string _filePath;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private GameObject _effect;

	[SerializeField]
	private bool enableMaintenanceCheck;

	[SerializeField]
	protected Wizard.NetworkDefine.MAINTENANCE_TYPE maintenanceType;

	[SerializeField]
	private Wizard.NetworkDefine.MAINTENANCE_TYPE[] _maintenanceTypeList;

	private CardPanelMaintenancePlate _maintenancePlate;

	/// <summary>
	/// Null until SavePosition is called. RestoreSavedPosition reads .Value, so calling it before
	/// any save throws InvalidOperationException.
	/// </summary>
	private Vector3? _savedPosition;

	public UITexture Texture => _texture;

	public string FilePath => _filePath;

	protected UILabel TitleLabel => _titleLabel;

	public int Index { get; set; }

	public bool EffectActive
	{
		set
		{
			if (_effect != null)
			{
				_effect.SetActive(value);
			}
		}
	}

	public Wizard.NetworkDefine.MAINTENANCE_TYPE MaintenanceType
	{
		get
		{
			return maintenanceType;
		}
		set
		{
			// Assigning a type also turns checking on, so CheckMaintenanceType stops returning
			// early.
			enableMaintenanceCheck = true;
			maintenanceType = value;
		}
	}

	public virtual string GetResourcePath(bool isfetch)
	{
		return Cute.Toolbox.ResourcesManager.GetAssetTypePath(FilePath, Cute.ResourcesManager.AssetLoadPathType.CardMenu, isfetch);
	}

	public void AttachCardPanelTexture()
	{
		// Loads through the fetch path. The cast yields null when the loaded object is not a
		// Texture.
		Texture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(GetResourcePath(isfetch: true)) as UnityEngine.Texture;
	}

	public virtual void CheckMaintenanceType()
	{
		if (!enableMaintenanceCheck)
		{
			return;
		}
		bool isMaintenance = false;
		if (Wizard.Data.MaintenanceCodeList.Contains(maintenanceType))
		{
			isMaintenance = true;
		}
		// The list is used only when it is non-empty. It counts as maintenance only when every
		// listed type is under maintenance, while maintenanceType alone is enough on its own.
		if (_maintenanceTypeList != null && _maintenanceTypeList.Length != 0)
		{
			bool isAllMaintenance = true;
			Wizard.NetworkDefine.MAINTENANCE_TYPE[] maintenanceTypeList = _maintenanceTypeList;
			for (int i = 0; i < maintenanceTypeList.Length; i++)
			{
				if (!Wizard.Data.MaintenanceCodeList.Contains(maintenanceTypeList[i]))
				{
					isAllMaintenance = false;
					break;
				}
			}
			if (isAllMaintenance)
			{
				isMaintenance = true;
			}
		}
		if (isMaintenance)
		{
			ShowMaintenance();
		}
		else
		{
			HideMaintenance();
		}
	}

	private void ShowMaintenance()
	{
		// The plate is created once, on first need, and reused afterwards.
		if (_maintenancePlate == null)
		{
			GameObject prefab = GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Menu/CardPanelMaintenancePlate");
			_maintenancePlate = NGUITools.AddChild(base.gameObject, prefab).GetComponent<CardPanelMaintenancePlate>();
		}
		_maintenancePlate.gameObject.SetActive(value: true);
		// Greys the whole panel, including the plate child, then restores the plate. Doing these
		// in the other order would leave the plate grey too.
		UIManager.SetObjectToGrey(base.gameObject, isGrey: true);
		UIManager.SetObjectToGrey(_maintenancePlate.gameObject, isGrey: false);
	}

	private void HideMaintenance()
	{
		if (_maintenancePlate != null)
		{
			_maintenancePlate.gameObject.SetActive(value: false);
		}
		UIManager.SetObjectToGrey(base.gameObject, isGrey: false);
	}

	public void SetDisableForTutorial(bool isGrey)
	{
		UIManager.SetObjectToGrey(base.gameObject, isGrey);
	}

	public Vector3 SavePosition()
	{
		_savedPosition = base.transform.localPosition;
		return _savedPosition.Value;
	}

	public void RestoreSavedPosition()
	{
		base.transform.localPosition = _savedPosition.Value;
	}
}
