/*
 * Lets the player pick a class for a starter pack. On OK, it sends the choice to the server and
 * then opens the purchase confirmation. Each class button maps to id index+1, and SelectClass
 * accepts ids 1 to 8, moving a frame over the chosen button. Inside the request callback, onPushOk
 * gets the chosen id and a StarterPurchaseConfirmationDialog is instantiated with the same pack
 * data and purchase callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard
{
	public class StarterClassSelectDialog : MonoBehaviour
	{
		/// <summary>
		/// Stays -1 until an id between 1 and 8 is selected.
		/// </summary>
		private int _selectedClassId = -1;
		[SerializeField]
		public GameObject StarterPurchaseConfirmationDialog;
		[SerializeField]
		private List<GameObject> _class;
		private List<UISprite> _classSprites;		
		[SerializeField]
		private GameObject _selectFrame;
		[SerializeField]
		private UITexture _logoTexture;

		public void Init(DialogBase inDialog, PackConfig packConfig, PackChildGachaInfo info, int localSelectedClassId, 
			System.Action<PackConfig, PackChildGachaInfo,int,int[],CardBasePrm.ClanType,int?> onPurchase, System.Action<int> onPushOk)
		{
			inDialog.SetSize(DialogBase.Size.M);
			inDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			inDialog.SetTitleLabel(Data.SystemText.Get("Shop_0239"));
			inDialog.onPushButton1 = () =>
			{
				var task = new PackSetRotationStarterClassTask();
				task.SetParameter(packConfig.PackId, this._selectedClassId);
				// The confirmation dialog is created inside the callback passed to Connect, so it
				// opens only after the request returns.
				StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (e)=>
					{					
						Cute.EventExtension.Call(onPushOk, this._selectedClassId);
						DialogBase node = UIManager.GetInstance().CreateDialogClose();
						GameObject prefab = Instantiate(this.StarterPurchaseConfirmationDialog);
						node.SetObj(prefab);
						prefab.GetComponent<StarterPurchaseConfirmationDialog>().Init(node, this._selectedClassId, packConfig, info, onPurchase);
					}, null,null,true,false));
			};
			_logoTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( packConfig.GetPackTitleLogoTexturePath() ) as Texture;
			UIManager.GetInstance().AttachAtlas(this._class, true);
			this._classSprites = new List<UISprite>();
			for (int i = 0; i < _class.Count; ++i)
			{
				this._classSprites.Add(_class[i].GetComponent<UISprite>());
				this.SetEventOnClickBtn(_class[i], i+1);
			}
			int selectIndex;
			// A value of 10 falls back to the id stored on packConfig.
			if(localSelectedClassId == 10){
				selectIndex = packConfig.SelectedClassId;
			}else{
				selectIndex = localSelectedClassId;
			}
			SelectClass(selectIndex, false);
		}
		private void SetEventOnClickBtn(GameObject btn, int index)
		{
			UIEventListener.Get(btn).onClick = (g) =>
			{
				this.SelectClass(index);
			};
		}
		private void SelectClass(int classId, bool playSE = true)
		{
			// Ids outside 1 to 8 are ignored and leave the selection unchanged. Re-selecting the
			// current id plays the sound but moves nothing.
			if(classId >= 9 || classId < 1)return;
			if(playSE)GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			if (classId == this._selectedClassId) return;
			this._selectedClassId = classId;
			this.SetSelectedFrame(_classSprites[classId-1].gameObject);
		}

		private void SetSelectedFrame(GameObject selectedClass)
		{
			// The frame is placed by copying the chosen button's local position.
			this._selectFrame.transform.localPosition = selectedClass.transform.localPosition;
		}
	}
}
