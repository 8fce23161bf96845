/*
 * Builds the main and sub UI containers under the game manager's root object and offers helpers
 * that create objects as children of these containers, of the battle UI container, of the UI
 * manager or of the camera container. The UI helpers use NGUITools.AddChild, and the camera
 * helpers use Instantiate. CreateUIContainer reaches GameMgr through GetIns, so the singleton and
 * its prefab manager must exist before it runs, and the container helpers need it to have run.
 * Only the AddUIContainerChildPrefab overloads record what they create, and DisposeUIGameObj
 * destroys exactly those objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjMgr
{
	private GameObject m_GameObj;
	private GameObject m_UIContainer;
	private Camera m_UIContainerCamera;
	private GameObject m_SubUIContainer;
	private Camera m_SubUICam;
	private GameObject m_CameraContainer;
	/// <summary>
	/// Filled only by AddUIContainerChildPrefab and emptied by DisposeUIGameObj.
	/// </summary>
	private IList<GameObject> m_AddedUIGameObj = new List<GameObject>();

	public GameObjMgr(GameObject GameObj)
	{
		m_GameObj = GameObj;
	}

	/// <summary>
	/// Each container is loaded and created only while its field is null, so repeated calls keep
	/// the existing ones. Unity's overloaded == also treats a destroyed container as null, so that
	/// container would be created again.
	/// </summary>
	public void CreateUIContainer()
	{
		// _UIContainerをアタッチ
		if( m_UIContainer == null )
		{
			GameMgr.GetIns().GetPrefabMgr().Load( "Prefab/Container/_UIContainer" );
			m_UIContainer = GameMgr.GetIns().GetPrefabMgr().CreateIns( "Prefab/Container/_UIContainer" );
			m_UIContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
		}

		// _SubUIContainerをアタッチ
		if( m_SubUIContainer == null )
		{
			GameMgr.GetIns().GetPrefabMgr().Load( "Prefab/Container/_SubUIContainer" );
			m_SubUIContainer = GameMgr.GetIns().GetPrefabMgr().CreateIns( "Prefab/Container/_SubUIContainer" );
			m_SubUIContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			// The sub-UI prefab must have a child named Camera. Its Camera component is cached for
			// GetSubUICamera.
			m_SubUICam = m_SubUIContainer.transform.Find( "Camera" ).GetComponent<Camera>();
		}
	}

	public void DisposeUIGameObj()
	{
		for( int i = 0; i < m_AddedUIGameObj.Count; i++ )
		{
			// Entries already destroyed elsewhere compare equal to null and are skipped.
			if( m_AddedUIGameObj[i] != null )
			{
				if( m_AddedUIGameObj[i].GetComponent<Renderer>() != null )
				{
					// Reading .material gives a per-renderer material instance, which is destroyed
					// here along with its object.
					UnityEngine.Object.Destroy( m_AddedUIGameObj[i].GetComponent<Renderer>().material );
				}

				UnityEngine.Object.Destroy( m_AddedUIGameObj[i] );
			}
		}

		// The list is cleared after the loop, skipped null entries included.
		m_AddedUIGameObj.Clear();
	}

	public GameObject AddBattleUIContainerChild( GameObject g )
	{
		// Parents under the battle manager's BtlUIContainer, not under either of this object's
		// containers, and the child is not recorded for disposal.
		return NGUITools.AddChild( BattleManagerBase.GetIns().BtlUIContainer, g );
	}

	public GameObject AddUIContainerChild( GameObject GameObj )
	{
		// Not recorded, so DisposeUIGameObj leaves this child alone.
		return NGUITools.AddChild( m_UIContainer, GameObj );
	}

	public GameObject AddUIContainerChildPrefab( string str )
	{
		GameObject gobj = NGUITools.AddChild( m_UIContainer, GameMgr.GetIns().GetPrefabMgr().Get( str ) );

		//リストに登録
		m_AddedUIGameObj.Add( gobj );

		return gobj;
	}

	public GameObject AddUIContainerChildPrefab( GameObject GameObj )
	{
		GameObject gobj = NGUITools.AddChild( m_UIContainer, GameObj );

		//リストに登録
		m_AddedUIGameObj.Add( gobj );

		return gobj;
	}

	public GameObject AddSubUIContainerChild( GameObject GameObj )
	{
		return NGUITools.AddChild( m_SubUIContainer, GameObj );
	}

	public GameObject AddSubUIContainerChildPrefab( string str )
	{
		// Unlike the main-container prefab overloads, sub-container children are never recorded
		// for disposal.
		return NGUITools.AddChild( m_SubUIContainer, GameMgr.GetIns().GetPrefabMgr().Get( str ) );
	}

	public GameObject AddSubUIContainerChildPrefab( GameObject GameObj )
	{
		return NGUITools.AddChild( m_SubUIContainer, GameObj );
	}

	public GameObject AddCameraContainerChild( GameObject GameObj )
	{
		// Uses Instantiate and transform.parent instead of NGUITools.AddChild; setting
		// transform.parent keeps the world position.
		GameObject prefab = (GameObject)UnityEngine.Object.Instantiate( GameObj );
		prefab.transform.parent = m_CameraContainer.transform;
		return prefab;
	}

	public GameObject AddCameraContainerChildPrefab( string str )
	{
		GameObject prefab = (GameObject)UnityEngine.Object.Instantiate( GameMgr.GetIns().GetPrefabMgr().Get( str ) );
		prefab.transform.parent = m_CameraContainer.transform;
		return prefab;
	}

	public GameObject AddUIManagerChildPrefab( GameObject gobj )
	{
		// Parents under Wizard.ToolboxGame.UIManager, outside both containers, and the child is
		// not recorded for disposal.
		return NGUITools.AddChild( Wizard.ToolboxGame.UIManager.gameObject, gobj );
	}
	public GameObject AddUIManagerChildPrefab( string str )
	{
		return NGUITools.AddChild( Wizard.ToolboxGame.UIManager.gameObject, GameMgr.GetIns().GetPrefabMgr().Get( str ) );
	}
	public NguiObjs AddUIManagerChildPrefab( NguiObjs gobj )
	{
		// Copies the component's game object and returns the NguiObjs component of the copy.
		return NGUITools.AddChild( Wizard.ToolboxGame.UIManager.gameObject, gobj.gameObject ).GetComponent<NguiObjs>();
	}
	public GameObject AddUIManagerRootChildPrefab( GameObject gobj )
	{
		return NGUITools.AddChild( Wizard.ToolboxGame.UIManager.UIManagerRoot.gameObject, gobj );
	}
	public GameObject AddUIManagerRootChildPrefab( string str )
	{
		return NGUITools.AddChild( Wizard.ToolboxGame.UIManager.UIManagerRoot.gameObject, GameMgr.GetIns().GetPrefabMgr().Get( str ) );
	}

	public GameObject GetGameObj()
	{
		return m_GameObj;
	}

	public GameObject GetUIContainer()
	{
		return m_UIContainer;
	}

	public Camera GetUIContainerCam()
	{
		return m_UIContainerCamera;
	}

	public GameObject GetSubUIContainer()
	{
		return m_SubUIContainer;
	}

	public Camera GetSubUICamera()
	{
		return m_SubUICam;
	}

	public GameObject GetCameraContainer()
	{
		return m_CameraContainer;
	}
}
