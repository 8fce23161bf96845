/*
 * Shows the colosseum reward box for the current win count and plays its opening. Init picks the
 * current and next box sprites from BoxGradeList and chooses labels depending on whether the run
 * has ended. OpenBox is a coroutine that blocks touches and the back key, loads and attaches a
 * treasure effect, slides and swaps the box, then calls the caller's end action before releasing
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 闘技場UI報酬ボックス管理クラス
/// </summary>
public class ColosseumUIRewardBox : MonoBehaviour
{
	/// <summary> 現在の報酬 </summary>
	[SerializeField]
	GameObject _nowRewardRoot;

	/// <summary> 次の報酬 </summary>
	[SerializeField]
	GameObject _nextRewardRoot;

	/// <summary> 矢印 </summary>
	[SerializeField]
	GameObject _arrowObject;

	/// <summary> 現在の愛状態のボックス </summary>
	[SerializeField]
	UISprite _nowBoxSprite;

	/// <summary> 次の愛状態のボックス </summary>
	[SerializeField]
	UISprite _nextBoxSprite;

	/// <summary> 現在のボックスのタイトルのラベル </summary>
	[SerializeField]
	GameObject _nowBoxTitleLabelRoot;

	/// <summary> 当たり判定乗っているオブジェクト </summary>
	[SerializeField]
	GameObject _notColliderObject;

	/// <summary> 今もらえるボックスのラベル </summary>
	[SerializeField]
	UILabel _nowGetLabel;

	/// <summary> 次に同じボックスのラベル </summary>
	[SerializeField]
	UILabel _nextGetLabel;

	public void Init()
	{
		//ボックス中身の表示更新
		ArenaColosseum colosseumData = Wizard.Data.ArenaData.ColosseumData;
		Wizard.SystemText systemText = Wizard.Data.SystemText;

		gameObject.SetActive(true);

		// The touch blocker stays off until OpenBox turns it on.
		_notColliderObject.SetActive(false);

		int battleResultCount = colosseumData.BattleResultList.Count; //今までの戦績
		int winBattleCount = colosseumData.WinBattleNum; //勝利戦績
		// For example, 5 results with 3 wins gives 2 losses.
		int loseBattleCount = battleResultCount - winBattleCount; //敗北戦績

		// True when there are no losses at all.
		bool IsLoseBattle = loseBattleCount == 0;



		// Uses the grade minus one, in two digits: a grade of 3 at index WinBattleNum gives
		// box_2pick_02_close.
		_nowBoxSprite.spriteName = string.Format("box_2pick_{0}_close", (colosseumData.BoxGradeList[winBattleCount] - 1).ToString("00"));

		// The next box, which is the grade if the next battle is won, is set only while battles
		// remain; otherwise the sprite keeps its previous name.
		if (battleResultCount < colosseumData.BattleMax)
		{
			_nextBoxSprite.spriteName = string.Format("box_2pick_{0}_close", (colosseumData.BoxGradeList[winBattleCount + 1] - 1).ToString("00"));
		}


		_nowGetLabel.text = systemText.Get("Colosseum_0089");
		bool IsFinalRound = colosseumData.IsFinalRound();

		// The special next label is used only for the last battle of the final round with no
		// losses so far.
		if (IsFinalRound && battleResultCount + 1 == colosseumData.BattleMax && IsLoseBattle)
		{
			_nextGetLabel.text = systemText.Get("Colosseum_0091");
		}
		else
		{
			_nextGetLabel.text = systemText.Get("Colosseum_0090");
		}

		//終了報酬はすべて表示を次ラウンド報酬にしているので強制書き変え
		if (battleResultCount == colosseumData.BattleMax || (IsFinalRound && loseBattleCount >= colosseumData.FinalRoundEliminateCount))
		{
			// The run is over, either because all battles are played or because final-round losses
			// reached the elimination count. Only the current reward is shown, labelled
			// Colosseum_0091 for a lossless final round and Arena_0028 otherwise.
			_nowRewardRoot.SetActive(true);
			_nextRewardRoot.SetActive(false);

			_arrowObject.SetActive(false);

			if (IsFinalRound)
			{
				if (IsLoseBattle)
				{
					_nowGetLabel.text = systemText.Get("Colosseum_0091");
				}
				else
				{
					_nowGetLabel.text = systemText.Get("Arena_0028");
				}
			}
			else
			{
				_nowGetLabel.text = systemText.Get("Arena_0028");
			}
		}
		return;
	}

	/// <summary>
	/// ボックスを開ける
	/// </summary>
	/// <param name="inEndAction">開ける処理が終わったら呼ばれるイベント</param>
	/// <returns></returns>
	public IEnumerator OpenBox(List<string> inLoadAssetList, System.Action inEndAction)
	{
		ArenaColosseum colosseumData = Wizard.Data.ArenaData.ColosseumData;

		//当たり判定生成して触れないようにする
		_notColliderObject.SetActive(true);
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

		List<string> loadList = new List<string>();
		string effectMames = "cmn_arena_treasure_{0}";
		// Here the grade is used unchanged, so grade 3 loads cmn_arena_treasure_3.
		string loadEffectName = string.Format(effectMames, colosseumData.BoxGradeList[colosseumData.WinBattleNum]);
		loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));

		//アセットバンドルロード
		yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList, null, true));

		// Every path loaded here, including those returned by the shader setup, is appended to the
		// caller's list.
		inLoadAssetList.AddRange(loadList);

		GameObject tresureEffectObject = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);

		//リングに乗せる
		tresureEffectObject.transform.SetParent(_nowBoxSprite.gameObject.transform);
		tresureEffectObject.transform.localPosition = Vector3.zero;

		inLoadAssetList.AddRange(GameMgr.GetIns().GetEffectMgr ().SetUIParticleShader(
			tresureEffectObject, 
			null)
		);
		// Kept hidden until the box has moved and vanished.
		tresureEffectObject.SetActive(false);

		_arrowObject.SetActive(false);
		_nextRewardRoot.SetActive(false);
		_nowBoxTitleLabelRoot.SetActive(false);

		// Slides the box to local (175, 0) over 0.5 s. The effect appears 1 s after the move
		// starts, and the end action runs 2.5 s after that.
		iTween.MoveTo(_nowBoxSprite.gameObject, iTween.Hash("position", new Vector3(175f, 0f, 0), "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

		Se.TYPE ty= Se.TYPE.SYS_2PICK_BOX_OPEN;
		
		GameMgr.GetIns().GetSoundMgr().PlaySe(ty, false);

		yield return new WaitForSeconds(1f);

		_nowBoxSprite.enabled = false;
		tresureEffectObject.SetActive(true);

		yield return new WaitForSeconds(2.5f);
		// The end action runs before the blocker and the back key are released.
		inEndAction();

		//当たり言い感じ消す
		_notColliderObject.SetActive(false);

		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
	}

}
