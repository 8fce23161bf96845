/*
 * Plays the prologue screen as a tap-driven state machine. onFirstStart records the rest positions
 * of the character art and info panel, moves them off screen, and, when the class character is
 * used, preloads its texture and the sound cue sheet. After loading it sets the text, wires the
 * tap and typewriter callbacks, and starts typing after two seconds. StateNum goes from typing, to
 * waiting for a tap, to the character sequence in RunPrologue, which ends by changing to
 * _nextScene; a tap during the sequence jumps straight to the scene change. SetUseClassChar
 * changes loading only if called before onFirstStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Cute;
using Wizard.Battle.Tutorial;
using Wizard.Story;

namespace Wizard
{

	public class Prologue : UIBase
	{
		/// <summary>
		/// Loaded in onFirstStart only when the class character is used, but unloaded in onClose in
		/// every case.
		/// </summary>
		private static readonly string CUESHEETNAME_PROLOGUE = "se_st_prologue";

		/// <summary>
		/// Asset group for this screen; it is also passed to PlayVoice and released in onClose.
		/// </summary>
		private List<string> AssetPathList = new List<string>();
		//-----------------------------
		// UI Components
		//-----------------------------
		[SerializeField]
		SpriteRenderer	Bg;						// 背景
		[SerializeField]
		UIButton		BgArea;					// 背景トランジションエリア
		[SerializeField]
		ParticleSystem	BgEffect;                    // 背景エフェクト
		
		// テキスト表示用
		[SerializeField]
		UILabel			m_PrologueLabel;
		[SerializeField]
		TypewriterEffect m_PrologueTypeWriter;
		
		// キャラクター
		[SerializeField]
		ClassInfoParts _classInfo;
		[SerializeField]
		UIPanel			ClassInfo;
		[SerializeField]
		UITexture		ClassChar;
         
		// タップアイコン
		[SerializeField]
		UISprite		TapIcon;
		
		//ステートナンバー．0:タイピング中，1:タイプ終了時(タップアイコン有効)，2:キャラ演出中
		int StateNum;
		
		/// <summary>
		/// The keys "ClassChar" and "ClassInfo" hold the rest positions recorded in onFirstStart;
		/// every tween target is an offset from them.
		/// </summary>
		IDictionary<string, Vector3> defPosList = new Dictionary<string, Vector3>();	// 画面に入ってくる前の座標リスト

		bool _isUseClassChar = true;
		UIManager.ViewScene _nextScene = UIManager.ViewScene.Scenario2;

		/// <summary>
		/// A single enumerator, so the run started by one tap can be stopped by a later tap.
		/// </summary>
		System.Collections.IEnumerator _prologueCoroutine;

		/// <summary>
		/// Read from the selected story info each time it is used rather than cached.
		/// </summary>
		private int CharaId { get { return Data.SelectedStoryInfo.SectionCharaId.Value; } }

		public override void onFirstStart()
		{		
			// Only created here; it starts on the first tap after typing ends.
			_prologueCoroutine = RunPrologue();
			// 初期座標を保存
			defPosList["ClassChar"] = ClassChar.transform.localPosition;
			defPosList["ClassInfo"] = ClassInfo.transform.localPosition;
			// 演出前のポジションに表示
			ClassChar.transform.localPosition = defPosList["ClassChar"] + Vector3.right * 1500;
			ClassInfo.transform.localPosition = defPosList["ClassInfo"] + Vector3.left * 250;
			ClassInfo.alpha = 0;
			
			// Background starts at half brightness; RunPrologue tweens it to white.
			Bg.color = new Color (0.5f,0.5f,0.5f);
			
			m_PrologueTypeWriter.gameObject.SetActive (false);
						
			TapIcon.alpha = 0;
			TapIcon.gameObject.SetActive(false);

            if (_isUseClassChar)
            {
                // Built with isFetch false for the group load; the load callback builds the same
                // path with isFetch true to get the texture.
                AssetPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(CharaId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, false));

			    GameMgr.GetIns().GetSoundMgr().LoadSe(CUESHEETNAME_PROLOGUE);
            }
			
			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(AssetPathList, () => {
                if (_isUseClassChar)
                {
				    ClassChar.mainTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(CharaId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as UnityEngine.Texture;
                    _classInfo.InitByCharaId(CharaId);
                }
				
				m_PrologueLabel.text = Data.SystemText.Get("Story_0021");
				
				// EventDelegate.Set replaces any callbacks already on the list instead of adding
				// to them.
				EventDelegate.Set (m_PrologueTypeWriter.onFinished, new EventDelegate.Callback (OnFinishPrologue));
				
				EventDelegate.Set (BgArea.onClick, new EventDelegate.Callback (OnClickBgArea));
				
				UIManager.GetInstance ().OnReadyViewScene (true);
				
				// Typing begins only after loading finishes, and then after a further two-second
				// wait.
				StartCoroutine (StartPrologue ());
			}, true));
			
			// Runs alongside the asset load; the background effect is switched on whenever its
			// setup reports finished.
			StartCoroutine(WaitEffectSetup());
			
			base.onFirstStart ();
		}

		protected override void onClose()
		{
			GameMgr.GetIns().GetSoundMgr().UnloadSe(CUESHEETNAME_PROLOGUE);
			
			Toolbox.ResourcesManager.RemoveAssetGroup(AssetPathList);
		}
		
		IEnumerator StartPrologue()
		{
			yield return new WaitForSeconds (2);
			
			m_PrologueTypeWriter.gameObject.SetActive (true);
		}
		
		void OnFinishPrologue()
		{
			// Puts the state machine in the wait-for-tap state; the tap icon is made active, but
			// its alpha is still the value set earlier.
			StateNum = (int)RunState.STOP;
			// タップアイコンを表示
			TapIcon.gameObject.SetActive(true);
		}

		IEnumerator RunPrologue()
		{
			//会話待機中はメッセージは非表示に
			TweenAlpha.Begin (m_PrologueLabel.gameObject, 1, 0);
			
			yield return new WaitForSeconds (1.0f);
			
			if (_isUseClassChar)
			{
				TweenColor.Begin (Bg.gameObject, 0.5f, Color.white);
				
				TweenAlpha.Begin(ClassInfo.gameObject, 0.5f, 1);
				
				// The sequence slides in to 50 units past rest in 0.3 s, drifts back to rest over
				// 3 s, then leaves 1000 units left and 600 units right in 0.5 s.
				iTween.MoveTo (ClassChar.gameObject, iTween.Hash ("position", defPosList ["ClassChar"] + Vector3.right * 50, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
				iTween.MoveTo (ClassInfo.gameObject, iTween.Hash ("position", defPosList ["ClassInfo"] + Vector3.left * 50, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
				
				GameMgr.GetIns().GetSoundMgr().PlaySe (Se.TYPE.SYS_PROLOGUE_CHAR_APPEAR);
				
				yield return new WaitForSeconds (0.3f);
				
				GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.SELECT, CharaId, AssetPathList);
				
				// セリフ
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_PROLOGUE_NAME_1, ClassInfo.transform.position, null);
				
				iTween.MoveTo (ClassChar.gameObject, iTween.Hash ("position", defPosList ["ClassChar"], "time", 3, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.MoveTo (ClassInfo.gameObject, iTween.Hash ("position", defPosList ["ClassInfo"], "time", 3, "islocal", true, "easetype", iTween.EaseType.linear));
				
				GameMgr.GetIns().GetSoundMgr().PlaySe (Se.TYPE.SYS_PROLOGUE_CHAR_APPEAR_EFFECT);
			
				yield return new WaitForSeconds (3);
				
				iTween.MoveTo (ClassChar.gameObject, iTween.Hash ("position", defPosList ["ClassChar"] + Vector3.left * 1000, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
				iTween.MoveTo (ClassInfo.gameObject, iTween.Hash ("position", defPosList ["ClassInfo"] + Vector3.right * 600, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
				
				GameMgr.GetIns().GetSoundMgr().PlaySe (Se.TYPE.SYS_PROLOGUE_CHAR_LEAVE);
			}
			
			// Reached after the full sequence, or right after the one-second fade when the class
			// character is not used.
			GoToNextScene ();
			
			// Back in the typing state, so a further tap only calls Finish on the typewriter.
			StateNum = (int)RunState.TYPING;
		}
		
		void OnClickBgArea()
		{
			// StateNum starts at 0, which is TYPING, so a tap before the text ends shows all of it
			// at once.
			if(StateNum == (int)RunState.TYPING)
			{
				//表示が終わっていなかったら全表示
				m_PrologueTypeWriter.Finish ();
			}
			else if(StateNum == (int)RunState.STOP)
			{
                GameMgr.GetIns().GetSoundMgr().PlaySe (Se.TYPE.SYS_FEED_TEXT);

				// タップアイコンを非表示
				TapIcon.alpha = 0;
				TapIcon.gameObject.SetActive(false);
				
				// The tutorial step is reported only when running without the class character.
				if(_isUseClassChar == false)
				{
					//タップ完了通知
					TutorialBattleMgrBase.ReportSuccessfulActionToServer(Battle.Tutorial.TutorialBattleMgrBase.Chapter.Chapter0_PROLOGUE, 2);
				}

				//プロローグ開始
				StartCoroutine (_prologueCoroutine);
				
				StateNum = (int)RunState.PRORUGUE;
			}
			else if(StateNum == (int)RunState.PRORUGUE)
			{
				// Stopping the run skips the rest of the tweens and sounds and goes straight to
				// the scene change.
				StopCoroutine (_prologueCoroutine);

				GoToNextScene ();
				
				StateNum = (int)RunState.TYPING;
			}
		}

		private void GoToNextScene()
		{
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			// The prologue view is destroyed when the scene changes.
			param.IsDestroy_CurrentView = true; 

			if (_nextScene == UIManager.ViewScene.Scenario2) 
			{
				UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.Scenario2, param);
			}
			else if(_nextScene == UIManager.ViewScene.AreaSelect)
			{
				//チュートリアル　エリア選択へ
				var keepStoryInfo = new SelectedStoryInfo(StoryEntranceType.MainStory);
				// A new main-story selection with the tutorial section is stored before switching
				// to area select.
				Data.SelectedStoryInfo = keepStoryInfo;
				keepStoryInfo.SetSection(StorySection.TUTORIAL_SECTION_ID);
				keepStoryInfo.SetSectionChara(500008);
				UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.AreaSelect, param);
			}
		}

		private IEnumerator WaitEffectSetup()
		{
			var effectSetup = BgEffect.GetComponent<EffectSetUp>();

			// Polls once per frame, so BgEffect stays inactive until its setup finishes.
			while(!effectSetup.isFinished)
			{
				yield return null;
			}

			BgEffect.gameObject.SetActive(true);
		}
		
		public void SetUseClassChar(bool isUse)
		{
			this._isUseClassChar = isUse;
		}
		public bool GetUseClassChar()
		{
			return this._isUseClassChar;
		}

		public void SetNextScene(UIManager.ViewScene nextScene)
		{
			_nextScene = nextScene;
		}
		public UIManager.ViewScene GetNextScene()
		{
			return _nextScene;
		}
		
		//-----------------------------
		// Enum
		//-----------------------------
		enum RunState
		{
			/// <summary>
			/// Stored in StateNum as the ints 0, 1 and 2 and compared after casting.
			/// </summary>
			TYPING		// 会話送り中
			, STOP		// 会話が止まっているとき（タップ待ち）
			, PRORUGUE	// キャラ演出中
		}
	}
}
