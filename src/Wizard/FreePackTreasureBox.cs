/*
 * Shows one selectable treasure box for a free card pack campaign. For an unopened box, Initialize
 * preloads the idle and open effects and spawns the idle effect; for an opened box, it shows a
 * greyed open sprite and the opened label. The collider starts disabled and only EnableOpen turns
 * it on. After that, a click runs Tap, which reports the selection, sends the campaign finish
 * request with campaign id, prize rank and box id, and starts OpenBox from the response callback.
 * OpenBox waits for the opening sound to load, spawns the rank-dependent open effect, and after
 * two one-second waits reports BoxId through TreasureOpenedHandler.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	using Layer = LayerNameDefine;
	using SortingLayerName = SortingLayerNameDefine;
	public class FreePackTreasureBox : MonoBehaviour
	{
		private const string TREASURE_IDLE_EFFECT = "cmn_idle_treasure_1";
		private const string TREASURE_OPEN_EFFECT_20 = "cmn_campaign_treasure_5";
		/// <summary>
		/// Sorting order given to every renderer of both the idle and the open effect, on the
		/// system UI sorting layer.
		/// </summary>
		public const int TREASURE_OPEN_EFFECT_ORDER = 20;

		private const string TREASURE_CLOSE_SPRITE = "box_2pick_05_close";
		private const string TREASURE_OPEN_SPRITE = "box_2pick_05_open";

		private const string SE_SYS_BOX_OPEN_FREE_CARD_PACK = "se_sys_box_open_Free_Card_Pack_01";

		[SerializeField]
		private GameObject _openedTextLabel;
		[SerializeField]
		private UISprite _treasureSprite;

		private GameObject _treasureEffectObject;
		private GameObject _treasureIdleEffectObject;

		public int BoxId { get; private set; }

		private int _campaignId = 0;
		private int _prizeRank = 0;
		/// <summary>
		/// Set by Initialize, and set to true in OpenBox once the sound has loaded; while false,
		/// IdleEffect and StopIdleEffect may toggle the idle effect.
		/// </summary>
		private bool _isOpened = false;

		/// <summary>
		/// Tap invokes TreasureSelectedHandler before sending the request; TreasureOpenedHandler
		/// receives BoxId at the end of OpenBox.
		/// </summary>
		public System.Action TreasureSelectedHandler;
		public System.Action<int> TreasureOpenedHandler;

		public IEnumerator Initialize(int boxId, int campaignId, int prizeRank, bool isOpened = false)
		{
			// The collider is disabled in both branches, so the box cannot be clicked until
			// EnableOpen is called.
			var collider = gameObject.GetComponent<BoxCollider>();
			collider.enabled = false;
			_campaignId = campaignId;
			_prizeRank = prizeRank;
			_isOpened = isOpened;

			if (!_isOpened)
			{
				UIEventListener.Get(gameObject).onClick = (g) =>
				{
					Tap();
				};

				List<string> loadEffectList = new List<string>();

				// 宝箱閉じ絵
				_treasureSprite.spriteName = TREASURE_CLOSE_SPRITE;

				// 宝箱idle
				loadEffectList.Add(ResourcesManager.GetAssetTypePath(TREASURE_IDLE_EFFECT, ResourcesManager.AssetLoadPathType.Effect2D));
				// 宝箱アクション
				loadEffectList.Add(ResourcesManager.GetAssetTypePath(TREASURE_OPEN_EFFECT_20, ResourcesManager.AssetLoadPathType.Effect2D));

				// 宝箱オープン
				var _boxOpenEffectName = string.Format("cmn_arena_treasure_{0}", 6);
				// All three effects load as one group before any is instantiated, so OpenBox can
				// later load either open effect synchronously.
				loadEffectList.Add(ResourcesManager.GetAssetTypePath(_boxOpenEffectName, ResourcesManager.AssetLoadPathType.Effect2D));

				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadEffectList));

				// 宝箱Idle中
				string treasureIdleEffectName = ResourcesManager.GetAssetTypePath(TREASURE_IDLE_EFFECT, ResourcesManager.AssetLoadPathType.Effect2D, true);
				_treasureIdleEffectObject = GameObject.Instantiate(ResourcesManager.LoadObject(treasureIdleEffectName) as GameObject) as GameObject;
				_treasureIdleEffectObject.transform.parent = gameObject.transform;
				_treasureIdleEffectObject.SetLayer(LayerMask.NameToLayer(Layer.FRONT_UI));
				_treasureIdleEffectObject.transform.localPosition = Vector3.zero;
				_treasureIdleEffectObject.transform.localScale = new Vector3(2.206f, 2.206f, 1);

				foreach (var renderer in _treasureIdleEffectObject.GetComponentsInChildren<Renderer>())
				{
					renderer.sortingLayerName = SortingLayerName.SYSTEM_UI_LAYER;
					renderer.sortingOrder = TREASURE_OPEN_EFFECT_ORDER;
				}

				List<GameObject> effectList = new List<GameObject>();
				effectList.Add(_treasureIdleEffectObject);
				// The closed sprite is only activated in the callback after the particle shader is
				// set on the idle effect.
				GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectList, () =>
				{
					_treasureSprite.gameObject.SetActive(true);
				});
			}
			else
			{
				// 開封済みは操作できないようにする
				UIEventListener.Get(gameObject).onClick = null;
				var boxCollider = GetComponent<BoxCollider>();
				boxCollider.enabled = false;

				_treasureSprite.spriteName = TREASURE_OPEN_SPRITE;
				_treasureSprite.gameObject.SetActive(true);
				UIManager.SetObjectToGrey(_treasureSprite.gameObject);
				_openedTextLabel.SetActive(true);
			}

			// BoxId is assigned after the asynchronous loading, so it reads 0 until this coroutine
			// reaches this point.
			BoxId = boxId;

			UIManager.GetInstance().AttachAtlas(_treasureSprite.gameObject, true);
		}

		public void IdleEffect()
		{
			if (!_isOpened)
			{
				_treasureIdleEffectObject.SetActive(true);
				_treasureSprite.gameObject.SetActive(false);
			}
		}

		public void Tap()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_LOTTERY_BOX_TOUCH);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
			TreasureSelectedHandler.Call();
			FreeCardPackCampaignFinishTask task = new FreeCardPackCampaignFinishTask();
			task.SetParameter(_campaignId, _prizeRank, BoxId);
			StartCoroutine(NetworkManager.Connect(
				task,
				(resultCode) =>
				{
					// resultCode is not checked here; OpenBox starts whenever this callback is
					// invoked.
					StartCoroutine(OpenBox());
				},
				null, null, true, false, true, true));
		}

		public IEnumerator OpenBox()
		{
			bool isFinish = false;

			GameMgr.GetIns().GetSoundMgr().LoadSe(SE_SYS_BOX_OPEN_FREE_CARD_PACK, () =>
			{
				isFinish = true;
			});

			// Polls once per frame until the load callback sets isFinish.
			while (!isFinish)
			{
				yield return null;
			}

			_isOpened = true;

			string loadEffectName;

			// Rank 1 uses the campaign open effect; any other rank, including 0, uses the arena
			// effect name also preloaded in Initialize.
			if (_prizeRank == 1)
			{
				loadEffectName = TREASURE_OPEN_EFFECT_20;
			}
			else
			{
				loadEffectName = string.Format("cmn_arena_treasure_{0}", 6);
			}

			yield return new WaitForSeconds(1);

			// 宝箱オープン
			var treasureEffectName = ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true);
			_treasureEffectObject = GameObject.Instantiate(ResourcesManager.LoadObject(treasureEffectName) as GameObject) as GameObject;
			_treasureEffectObject.transform.parent = gameObject.transform;
			_treasureEffectObject.SetLayer(LayerMask.NameToLayer(Layer.FRONT_UI));
			_treasureEffectObject.transform.localPosition = Vector3.zero;

			foreach (var renderer in _treasureEffectObject.GetComponentsInChildren<Renderer>())
			{
				renderer.sortingLayerName = SortingLayerName.SYSTEM_UI_LAYER;
				renderer.sortingOrder = TREASURE_OPEN_EFFECT_ORDER;
			}

			List<GameObject> effectList = new List<GameObject>();
			effectList.Add(_treasureEffectObject);
			// Hiding the idle effect and closed sprite and playing the sound all wait for the open
			// effect's shader callback, so they happen together.
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectList, () =>
			{
				_treasureEffectObject.SetActive(true);
				_treasureSprite.gameObject.SetActive(false);
				_treasureIdleEffectObject.SetActive(false);

				GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SE_SYS_BOX_OPEN_FREE_CARD_PACK);
			});

			// TreasureOpenedHandler fires after this fixed wait, whether or not the shader
			// callback above has run yet.
			yield return new WaitForSeconds(1);

			TreasureOpenedHandler.Call(BoxId);
		}

		// 選択しなかった場合
		public void StopIdleEffect()
		{
			// Reverses what IdleEffect did, for boxes that were not chosen; opened boxes are left
			// as they are.
			if (!_isOpened)
			{
				_treasureSprite.gameObject.SetActive(true);
				_treasureIdleEffectObject.SetActive(false);
			}
		}

		public void EnableOpen()
		{
			// The only place the collider is re-enabled after Initialize disables it.
			gameObject.GetComponent<BoxCollider>().enabled = true;
		}
	}
}
