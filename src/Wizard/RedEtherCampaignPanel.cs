/*
 * Shows a post-battle campaign panel that fades in, raises a gauge and a daily total from their
 * before values to their after values, reveals the battle and mission reward rows, and then waits
 * for a tap before fading out and calling the finish callback. Create adds the prefab under the
 * parent and passes the data to Initialize. Initialize fills the labels and clones one row per
 * cleared mission, then starts LoadResources. Only after the assets and particle shaders are ready
 * does its callback fade the panel in and start the two animation coroutines. Every loaded path is
 * kept in _loadFileList so that OnDestroy can release it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;

namespace Wizard
{
	public class RedEtherCampaignPanel : MonoBehaviour
	{
		#region 定数
		/// <summary> ゲージ上昇開始までの遅延時間 </summary>
		private const float GAUGEUP_DELAY = 0.1f;
		/// <summary> ゲージ上昇にかかる時間 </summary>
		private const float GAUGEUP_DURATION = 0.3f;
		/// <summary> ゲージ上昇SEが再生される回数 </summary>
		private const int GAUGEUP_SE_CNT = 6;
		/// <summary> クエストクリア報酬上昇にかかる時間 </summary>
		private const float GAUGEUP_LABEL_DURATION = 0.5f;
		/// <summary> クエストクリア報酬上昇でのオフセット </summary>
		private const float GAUGEUP_LABEL_MOVE_DISTANCE = 50f;
		/// <summary> ゲージ演出が終わってからタッチ待ちになるまでの時間 </summary>
		private const float WAIT_GAUGE_ANIMATION_AFTER = 1f;
		/// <summary> フェードにかかる時間 </summary>
		private const float FADE_TIME = 0.2f;
		#endregion

		#region フィールド
		/// <summary>
		/// Played while the gauge tween runs and stopped when the tween completes.
		/// </summary>
		[SerializeField]
		public ParticleSystem _gaugeEffect;

		/// <summary>
		/// Activated and played once loading finishes, and deactivated after the fade-out.
		/// </summary>
		[SerializeField]
		private ParticleSystem _lineEffect;

		[SerializeField]
		private UIGauge _uIGauge;

		[SerializeField]
		private UITexture _redEtherIcon;

		/// <summary>
		/// Tap area whose click only sets _isTouchColliderClicked; AnimationCoroutine polls that
		/// flag to end the panel.
		/// </summary>
		[SerializeField]
		private UIButton _tocuhCollider;

		[SerializeField]
		private UILabel _battleRewardLabel;

		[SerializeField]
		private GameObject _missionEtherRoot;

		[SerializeField]
		private GameObject _battleEtherRoot;

		[SerializeField]
		private UILabel _battleWinPoint;

		[SerializeField]
		private UILabel _battleWinTitle;

		/// <summary>
		/// Template row, cloned once per cleared mission as a sibling under the same parent.
		/// </summary>
		[SerializeField]
		private RedEtherCampaignMissionLabel _missionLabelOriginal;

		/// <summary>
		/// Objects whose atlas references are reattached after the campaign atlas is registered as
		/// resident.
		/// </summary>
		[SerializeField]
		private GameObject[] _redEtherAtlasList;

		[SerializeField]
		private UIPanel _panel;

		[SerializeField]
		private UIGrid _missionTextGrid;

		/// <summary> 使用したリソースのリスト </summary>
		private List<string> _loadFileList = new List<string>();

		/// <summary>
		/// Set once in Initialize; the coroutines and the gauge callbacks all read it afterwards.
		/// </summary>
		private RedEtherCampaignResultData _data;

		/// <summary> クリアしたミッションのラベルのリスト </summary>
		private List<RedEtherCampaignMissionLabel> _clearMissionList = new List<RedEtherCampaignMissionLabel>();

		/// <summary> 終了時コールバック </summary>
		private System.Action OnFinish
		{
			get;
			set;
		}

		/// <summary> タッチコライダ―を押したかどうか </summary>
		private bool _isTouchColliderClicked = false;

		/// <summary> 演出が完了したか </summary>
		public bool IsAnimationComplete
		{
			get;
			private set;
		}
		#endregion

		#region メソッド

		#region 作成

		/*
		 * RedEtherCampaignPanelを生成する処理
		 * 
		 * @param : parent , 生成先
		 * @param : onFinish, 演出終了後に呼ぶメソッド
		 */
		public static void Create(GameObject parent, RedEtherCampaignResultData data,BattleResultUIController controller
			, System.Action onFinish)
		{
			// The grey background is switched on before the panel is instantiated, so it sits
			// behind the panel from the start.
			controller.GreySpriteBGVisible = true;
			GameObject prefab = (Resources.Load("UI/layoutParts/Other/RedEtherCampaignPanel") as GameObject);
			GameObject go = NGUITools.AddChild(parent, prefab);
			RedEtherCampaignPanel panel = go.GetComponent<RedEtherCampaignPanel>();
			// Initialize is what starts loading and animation, so a panel created without it stays
			// hidden at alpha 0.
			panel.Initialize(data, onFinish);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="data">データ</param>
		/// <param name="onFinish">終了時コールバック</param>
		public void Initialize(RedEtherCampaignResultData data, System.Action onFinish)
		{
			// Hidden until the load callback fades it in over FADE_TIME.
			_panel.alpha = 0f;
			_data = data;
			_uIGauge.Value = data.BeforeGaugeValue;
			OnFinish = onFinish;

			// At t = 0 the gauge shows BeforeGaugeValue and the label shows the before total, e.g.
			// "30/100".
			UpdateGaugeAnimation(0f);
			// Both roots stay hidden until MissionLabelAnimation decides which rows to reveal.
			_missionEtherRoot.SetActive(false);
			_battleEtherRoot.SetActive(false);

			_battleWinPoint.text = "+" + data.BattleRewardEther.ToString();
			_battleRewardLabel.text = data.BeforeDailyEther.ToString() + "/" + data.MaxDailyEther.ToString();

			// One clone per cleared mission, kept in list order; if the list is empty, only the
			// battle row can appear.
			foreach (RedEtherCampaignResultData.ClearMissionInfo item in data.ClearMissionList)
			{
				// 表示するデータを生成
				RedEtherCampaignMissionLabel mission = NGUITools.AddChild(_missionLabelOriginal.transform.parent.gameObject, 
					_missionLabelOriginal.gameObject).GetComponent<RedEtherCampaignMissionLabel>();
				mission.Initialize(item);
				_clearMissionList.Add(mission);

			}
			_battleWinTitle.text = Data.SystemText.Get("RedEther_0010", _data.CanGainBattleWin.ToString());
			// Lays out the new clones inside the grid.
			_missionTextGrid.Reposition();

			// Everything in this callback runs only after the icon, the atlas and the particle
			// shaders have finished loading.
			StartCoroutine(LoadResources(() => {
				TweenAlpha.Begin(_panel.gameObject, FADE_TIME, 1f);
				// Registered as resident here and removed again in OnDestroy.
				UIManager.GetInstance().AddResidentAtlas(UIAtlasManager.AssetBundleNames.RedEtherCampaign);

				var attachAtlasList = new List<GameObject>(_redEtherAtlasList);
				UIManager.GetInstance().AttachAtlas(attachAtlasList, true);

				// The icon path here uses the flag true, while LoadResources requested it with
				// false.
				_redEtherIcon.mainTexture = ResourcesManager.LoadObject(GetIconTextureName(true)) as Texture;

				// The click handler is added only after loading, so taps made before then have no
				// effect.
				_tocuhCollider.onClick.Add(new EventDelegate(() => OnClickTouchCollider()));

				// Both coroutines first wait GAUGEUP_LABEL_DURATION, so the rows and the gauge
				// start together.
				StartCoroutine(AnimationCoroutine());
				StartCoroutine(MissionLabelAnimation());
				_lineEffect.gameObject.SetActive(true);
				_lineEffect.Play();
			}));
		}
		#endregion

		/// <summary>
		/// アニメーションを開始する処理
		/// </summary>
		private void StartAnimation()
		{
			SetGaugeAniamtion();
		}

		#region リソース取得

		/// <summary>
		/// ロード処理をまとめたメソッド
		/// </summary>
		/// <param name="callBack"></param>
		/// <returns></returns>
		private IEnumerator LoadResources(System.Action callBack)
		{
			// Requests the icon and the atlas paths with the flag false, and waits for both as a
			// single group.
			List<string> loadList = new List<string>();
			loadList.Add(this.GetIconTextureName(false));
			loadList.Add(this.GetAtlasName(false));

			yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadList));
			// Recorded so that OnDestroy releases these paths.
			_loadFileList.AddRange(loadList);

			List<GameObject> particleObjectList = new List<GameObject>();
			particleObjectList.Add(_gaugeEffect.gameObject);
			particleObjectList.Add(_lineEffect.gameObject);

			// Paths returned by the shader setup are also tracked for release, and the load
			// callback is invoked from its completion callback.
			_loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(particleObjectList, () =>
			{
				Cute.EventExtension.Call(callBack);
			}));
		}

		/// <summary>
		/// 開放処理
		/// </summary>
		private void OnDestroy()
		{
			// Releases the resident atlas and every tracked asset path when the panel is
			// destroyed.
			UIManager.GetInstance().RemoveResidentAtlas(UIAtlasManager.AssetBundleNames.RedEtherCampaign);
			ResourcesManager.RemoveAssetGroup(_loadFileList);
			_loadFileList.Clear();
		}

		/// <summary>
		/// ロードするアイコンのパスを返す
		/// </summary>
		/// <param name="isFetch">カウンターフラグ</param>
		/// <returns>パス</returns>
		private string GetIconTextureName(bool isFetch)
		{
			return ResourcesManager.GetAssetTypePath("icon_liquid_m", Cute.ResourcesManager.AssetLoadPathType.Item, isFetch);
		}

		/// <summary>
		/// アトラスをシーンに付け直すために必要な
		/// アトラスのパスを返す
		/// </summary>
		/// <param name="isFetch">カウンターフラグ</param>
		/// <returns>アトラスパス</returns>
		private string GetAtlasName(bool isFetch)
		{
			return UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.RedEtherCampaign, "", isFetch);
		}
		#endregion

		/// <summary>
		/// （マイルエーテルの項目）履歴が追加されるアニメーション
		/// </summary>
		private IEnumerator MissionLabelAnimation()
		{
			// Rows that will appear are briefly activated so that Reposition lays out the grid for
			// them, then hidden again so they can fade in.
			_battleEtherRoot.SetActive(_data.BattleRewardEther > 0);
			foreach (var item in _clearMissionList)
			{
				item.gameObject.SetActive(true);
			}
			_missionTextGrid.Reposition();
			_battleEtherRoot.SetActive(false);
			foreach (var item in _clearMissionList)
			{
				item.gameObject.SetActive(false);
			}

			// Matches the wait in AnimationCoroutine, so the rows appear as the gauge starts.
			yield return new WaitForSeconds(GAUGEUP_LABEL_DURATION);
			// The battle row is shown only when the battle reward is positive.
			if (_data.BattleRewardEther > 0)
			{
				_battleEtherRoot.SetActive(true);
				TextAnimation(_battleWinTitle.gameObject);
				TextAnimation(_battleWinPoint.gameObject);

			}

			// All mission rows animate at the same moment, with no stagger between them.
			foreach (var item in _clearMissionList)
			{
				item.gameObject.SetActive(true);
				TextAnimation(item._missionName.gameObject);
				TextAnimation(item._redEtherCount.gameObject);
			}
		}

		/// <summary>
		/// 表示アニメーション（フェードインしつつ横から移動する）
		/// </summary>
		/// <param name="label"></param>
		private void TextAnimation(GameObject label)
		{
			label.SetActive(true);
			// Fades each label to full alpha over 0.5 s.
			TweenAlpha.Begin(label.gameObject, GAUGEUP_LABEL_DURATION, 1);
			// Starts the label 50 units left of its layout position and eases it back, e.g. local
			// x 120 slides in from 70.
			iTween.MoveFrom(label, iTween.Hash(
				"x", label.transform.localPosition.x - GAUGEUP_LABEL_MOVE_DISTANCE,
				"time", GAUGEUP_LABEL_DURATION,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo));
		}

		/// <summary>
		/// ゲージが上昇するアニメーション
		/// </summary>
		/// <returns></returns>
		private IEnumerator AnimationCoroutine()
		{
			// Timeline: wait 0.5 s, start the tween (0.1 s delay plus 0.3 s run), then wait 1.4 s,
			// so taps count from about 1 s after the gauge stops.
			yield return new WaitForSeconds(GAUGEUP_LABEL_DURATION);
			StartAnimation();
			yield return new WaitForSeconds(GAUGEUP_DELAY + GAUGEUP_DURATION + WAIT_GAUGE_ANIMATION_AFTER);
			// Clearing the flag here discards any tap made during the animation.
			_isTouchColliderClicked = false;
			while (!_isTouchColliderClicked)
			{
				yield return null;
			}
			// Waits as long as the fade, then hides the line effect and calls OnFinish.
			FadeOutAnimation(FADE_TIME);
			yield return new WaitForSeconds(FADE_TIME);
			_lineEffect.gameObject.SetActive(false);
			Cute.EventExtension.Call(this.OnFinish);
		}

		/// <summary>
		/// タッチコライダ―が押されたときに呼ばれる処理
		/// </summary>
		private void OnClickTouchCollider()
		{
			// 既に呼ばれている場合はリターンする
			if (_isTouchColliderClicked)
			{
				return;
			}
			_isTouchColliderClicked = true;
		}

		/// <summary>
		/// ゲージが上昇するアニメーション
		/// </summary>
		private void SetGaugeAniamtion()
		{
			// Resets the gauge before tweening, in case it was moved since Initialize.
			_uIGauge.Value = _data.BeforeGaugeValue;
			// Tweens t from 0 to 1 with easeOutQuad. iTween sends the named callbacks to this
			// GameObject, so renaming those methods stops them from being called.
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0.0f,
				"to", 1.0f,
				"time", GAUGEUP_DURATION,
				"delay", GAUGEUP_DELAY,
				"onstart", "StartGaugeAnimation",
				"onupdate", "UpdateGaugeAnimation",
				"oncomplete", "OnFinishGaugeAnimation",
				"easetype", iTween.EaseType.easeOutQuad
			));
		}

		private void StartGaugeAnimation()
		{
			// Starts the sound burst and the gauge particles when the tween begins, after its 0.1
			// s delay.
			PlayGaugeUpSE();
			_gaugeEffect.gameObject.SetActive(true);
			_gaugeEffect.Play();
		}

		private void UpdateGaugeAnimation(float t)
		{
			// Interpolates both values by t; e.g. before 30, after 45, t = 0.5 gives 37.5, which
			// the int cast truncates to 37 on the label.
			_uIGauge.Value = Mathf.Lerp(_data.BeforeGaugeValue, _data.AfterGaugeValue, t);
			int labelValue = (int)Mathf.Lerp(_data.BeforeDailyEther, _data.AfterDailyEther, t);
			_battleRewardLabel.text = labelValue.ToString() + "/" + _data.MaxDailyEther.ToString();
		}

		private void OnFinishGaugeAnimation()
		{
			_gaugeEffect.Stop();
		}

		private void PlayGaugeUpSE()
		{
			StartCoroutine(GaugeUpSECoroutine());
		}

		private IEnumerator GaugeUpSECoroutine()
		{
			// Six plays 0.05 s apart span 0.25 s, inside the 0.3 s gauge tween.
			for (int i = 0; i < GAUGEUP_SE_CNT; ++i)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP, false);
				yield return new WaitForSeconds(0.05f);
			}
		}
		/// <summary>
		/// 画面全体を徐々に透明にする処理
		/// </summary>
		/// <param name="fadeTime"></param>
		private void FadeOutAnimation(float fadeTime)
		{
			// The first call snaps the alpha to 1 with zero duration, and the second fades it from
			// there to 0 over fadeTime.
			TweenAlpha.Begin(gameObject, 0f, 1f);
			TweenAlpha.Begin(gameObject, fadeTime, 0f);
		}
		#endregion
	}
}
