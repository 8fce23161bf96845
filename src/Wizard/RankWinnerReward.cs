/*
 * Shows the reward box earned for a rank win. The grade and message are kept both in fields and in
 * PlayerPrefsWrapper, so the box sprite, menu position and opening sound read the stored grade
 * while the effect name and color read the field. ResultWinnerReward builds a result panel, loads
 * the grade's treasure effect and plays a timed reveal. HideRewardObject fades that panel out, and
 * RemoveObject destroys it and releases every asset path gathered during the reveal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard
{
	using static Cute.Toolbox;
	public class RankWinnerReward : MonoBehaviour
	{
		/// <summary>
		/// NGUIオブジェクト
		/// </summary>
		[SerializeField] NguiObjs _rewardObjs;

		/// <summary>
		/// 報酬オブジェクト
		/// </summary>
		GameObject _rewardObject;


		/// <summary>
		/// 報酬グレード
		/// </summary>
		int _rewardGrade = 0;


		/// <summary>
		/// 報酬のメッセージ
		/// </summary>
		string _rewardMessage = "";


		/// <summary>
		/// 宝箱ファイル名
		/// </summary>
		const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";

		/// <summary>
		/// グレードプロパティ
		/// </summary>
		/// <value>報酬のグレードを返すインターフェィス</value>
		public int RewardGrade
		{
			get { return _rewardGrade; }
		}

		/// <summary>
		/// 報酬のメッセージ
		/// </summary>
		/// <value>報酬のメッセージ</value>
		public string RewardString
		{
			get
			{
				// The message is read from storage lazily, so an empty stored value leads to a new
				// read on every access.
				if( _rewardMessage == "" )
				{
					_rewardMessage = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING );
				}
				return _rewardMessage;
			}
		}


		/// <summary>
		/// オブジェクトプロパティ
		/// </summary>
		/// <value>このコンポーネントで使用しているオブジェクトを返すインターフェィス</value>
		public NguiObjs RewardObjs
		{
			get { return _rewardObjs; }
		}

		/// <summary>
		/// 情報をセットする
		/// </summary>
		/// <param name="grade">Grade.</param>
		/// <param name="message">Message.</param>
		public void SetInfomation( int grade, string message )
		{
			var messageLabel = _rewardObjs.labels[0];
			var wrapSprite = _rewardObjs.sprites[2];

			// The label shows the cached field, which SetRewardString has just filled.
			SetRewardString( message );
			messageLabel.text = _rewardMessage;

			// Must run before GetBoxSpriteName, which reads the grade from storage rather than
			// from the field.
			SetRewardGrade( grade );

			wrapSprite.spriteName = GetBoxSpriteName();
		}

		/// <summary>
		/// 報酬グレードを設定する
		/// </summary>
		/// <param name="grade">Grade.</param>
		public void SetRewardGrade( int grade )
		{
			_rewardGrade = grade;

			PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, grade );
		}

		/// <summary>
		/// 報酬の文字列を設定する
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetRewardString( string text )
		{
			_rewardMessage = text;
			PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, text );
		}

		/// <summary>
		/// ランク報酬をアニメーションで開放する。
		/// </summary>
		public IEnumerator ResultWinnerReward()
		{
			// Instantiated under the UI root at unit scale; the panel alpha is held at 0 until
			// every part is set up, so the half-built panel is never seen.
			var rewardObject = Instantiate( Resources.Load( "UI/layoutParts/RankWinnerRewardResultPanel" ) ) as GameObject;

			rewardObject.transform.parent = UIManager.GetInstance().UIManagerRoot.transform;
			rewardObject.transform.localScale = Vector3.one;

			_rewardObject = rewardObject;

			var nguiObjs = _rewardObject.GetComponent<NguiObjs>();
			var spriteBg = nguiObjs.sprites[0];
			var spriteWindow = nguiObjs.sprites[1];
			var spriteBox = nguiObjs.sprites[2];

			UIManager.GetInstance().AttachAtlas( spriteBox.gameObject, true );

			var labelObject = nguiObjs.labels[0];
			// The text comes from the game manager's shared instance, not necessarily from this
			// component.
			labelObject.text = GameMgr.GetIns()._rankWinnerReward.RewardString;

			var uiPanel = _rewardObject.GetComponent<UIPanel>();
			uiPanel.alpha = 0;


			spriteBox.spriteName = GetBoxSpriteName();
			// The effect name uses the in-memory grade, so grade 3 gives "cmn_arena_treasure_3".
			string loadEffectName = "cmn_arena_treasure_" + _rewardGrade.ToString();

			List<string> loadList = new List<string>();
			loadList.Add( ResourcesManager.GetAssetTypePath( 
															loadEffectName,
															Cute.ResourcesManager.AssetLoadPathType.Effect2D,
															false
												) );

            var parentObject = (transform.parent).gameObject;
            MonoBehaviour parentBehaviour = parentObject.GetComponent<MonoBehaviour>();
            // The load runs as a coroutine on the first MonoBehaviour of this object's parent, and
            // the reveal waits for it to finish.
            yield return parentBehaviour.StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadList, unloadUnusedAssetFlag: true));

            // Recorded so that RemoveObject can release the loaded effect later.
            _assetPathList.AddRange( loadList );


			var treasureEffectObject = Instantiate( ResourcesManager.LoadObject( ResourcesManager.GetAssetTypePath( 
																												loadEffectName, 
																												Cute.ResourcesManager.AssetLoadPathType.Effect2D,
																												true
																					) ) as GameObject ) as GameObject;
			treasureEffectObject.transform.parent = rewardObject.transform;


			var dummyObject = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( treasureEffectObject, null );
			// Whatever paths the shader setup returns are also recorded for release.
			_assetPathList.AddRange( dummyObject );

			// とりあえず初期化
			spriteBg.alpha = 0;
			spriteBox.alpha = 0;
			labelObject.alpha = 0;

			// UIPanelのアルファ値解除
			uiPanel.alpha = 1;

			// Background fades to 0.65 so the scene behind stays partly visible.
			TweenAlpha.Begin( spriteBg.gameObject, 0.5f, 0.65f );

			TweenAlpha.Begin( labelObject.gameObject, 0.5f, 1 );
			TweenAlpha.Begin( spriteBox.gameObject, 0.5f, 1 );

			// Start poses: the label slides in from x=100 to 20, the window opens from a 0.01
			// height to full, and the box rises to y=20.
			labelObject.transform.localPosition = new Vector3( 100, 0 );
			spriteWindow.transform.localScale = new Vector3( 1f, 0.01f, 1f );
			spriteBox.transform.localPosition = new Vector3( 180, 0 );

			iTween.MoveTo( labelObject.gameObject,
						   iTween.Hash( "x", 20f,
										"time", 0.5f,
										"islocal", true,
										"easetype", iTween.EaseType.easeOutExpo
						   )
			);
			iTween.ScaleTo( spriteWindow.gameObject,
							iTween.Hash( "y", 1f,
										 "time", 0.5f,
										 "easetype", iTween.EaseType.easeInOutExpo
							)
			);
			iTween.MoveTo( spriteBox.gameObject,
						   iTween.Hash( "y", 20f,
										"time", 0.5f,
										"islocal", true,
										"easetype", iTween.EaseType.easeOutExpo
						   )
			);


			// Gives the 0.5-second entry tweens time to finish before the second phase.
			yield return new WaitForSeconds( 0.8f );

			TweenAlpha.Begin( labelObject.gameObject, 0.5f, 0 );
			// The box slides to the centre over 0.7 seconds while the label fades and the open
			// sound plays.
			iTween.MoveTo( spriteBox.gameObject,
						   iTween.Hash( "x", 0f,
										"time", 0.7f,
										"islocal", true,
										"easetype", iTween.EaseType.easeInOutExpo
						   )
			);
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_2PICK_BOX_OPEN, false );

			yield return new WaitForSeconds( 1f );

			// The effect replaces the box at its final position, scaled to 320 × 1.75 = 560.
			treasureEffectObject.transform.localPosition = spriteBox.transform.localPosition;
			treasureEffectObject.transform.localScale = Vector3.one * 320 * 1.75f;
			treasureEffectObject.SetActive( true );

			spriteBox.gameObject.SetActive( false );

			yield break;
		}

		/// <summary>
		/// Gets the name of the box sprite.
		/// </summary>
		/// <returns>The box sprite name.</returns>
		public string GetBoxSpriteName()
		{
			// The stored grade is shifted down by one and padded to two digits: grade 3 gives
			// "box_2pick_02_close".
			var grade = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE ) - 1;

			return string.Format( ITEM_BOX_FILE_NAME, grade.ToString( "00" ) );
		}

		// Effect List
		List<string> _assetPathList = new List<string>();


		/// <summary>
		/// 報酬表示を非表示にする
		/// </summary>
		public IEnumerator HideRewardObject()
		{
			// Needs a panel made by ResultWinnerReward first, since _rewardObject is dereferenced
			// without a check.
			var nguiObjs = _rewardObject.GetComponent<NguiObjs>();
			var spriteBg = nguiObjs.sprites[0];
			var spriteWindow = nguiObjs.sprites[1];

			TweenAlpha.Begin( spriteBg.gameObject, 0.3f, 0 );
			TweenAlpha.Begin( spriteWindow.gameObject, 0.3f, 0 );

			yield return new WaitForSeconds( 0.3f ); 

			// Only deactivated here; RemoveObject, which may have run during the wait, destroys it.
			if( _rewardObject != null )
			{
				_rewardObject.SetActive( false );
			}
		}

		/// <summary>
		/// オブジェクトを削除する
		/// </summary>
		public void RemoveObject()
		{
			if( _rewardObject != null )
			{
				Destroy( _rewardObject );
				_rewardObject = null;
			}

			if( _assetPathList.Count > 0 )
			{
				// The list is cleared after release, so a second call releases nothing again.
				ResourcesManager.RemoveAssetGroup( _assetPathList );
				_assetPathList.Clear();
			}
		}

		/// <summary>
		/// 報酬グレードの色を取得する
		/// </summary>
		/// <returns>The grade color.</returns>
		public Color GetGradeColor()
		{
			// Reads the field, not storage; grade 6 and any value outside 1 to 5 give white.
			switch( _rewardGrade )
			{
				case 1:
					return new Color( 0.5f, 1f, 0.75f );	// 報酬グレード１の色
				case 2:
					return new Color( 1f, 0.85f, 0.25f );	// 報酬グレード２の色
				case 3:
					return new Color( 1f, 0.5f, 0.2f );		// 報酬グレード３の色
				case 4:
					return new Color( 1f, 0.25f, 0.25f );	// 報酬グレード４の色
				case 5:
					return new Color( 0.75f, 0.35f, 1f );	// 報酬グレード５の色
				case 6:
				default:
					return Color.white;						// 報酬グレード６の色
			}
		}

		/// <summary>
		/// バトルメニュー画面から箱の配置を取得する
		/// </summary>
		/// <returns>The box position.</returns>
		public Vector3 GetBattleMenuBoxPosition()
		{
			// Reads the stored grade; grades 3 and 4 share a height, and unknown grades use the
			// grade 6 height.
			switch( PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE ) )
			{
				case 1:	return Vector3.up * 4.30f;
				case 2:	return Vector3.up * 6.8f;
				case 3: return Vector3.up * 10.90f;
				case 4: return Vector3.up * 10.90f;
				case 5: return Vector3.up * 11.90f;
				case 6: return Vector3.up * 27.14f;
				default:return Vector3.up * 27.14f;
			}
		}

		/// <summary>
		/// 箱開ける時SE流れる設定
		/// </summary>
		public void PlayOpeningSE()
		{
			// Only stored grade 6 gets the big-box sound; every other value, including unset,
			// plays the small one.
			if( PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE ) == 6 )
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SE_SYS_WIN_REWARD_BOX_BIG, false );
			}
			else
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SE_SYS_WIN_REWARD_BOX_SMALL, false );
			}

			return;
		}
	}
}
