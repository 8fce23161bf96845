/*
 * Drives one ball in the bingo draw. It shows the ball's number as one or two digit sprites,
 * switches the ball sprite, spawns a particle effect and two dust puffs, and sets up and starts
 * the fall. Callers store the number with SetBallNum and then call SetNumSprite to display it.
 * Timed work runs as coroutines on the UIManager instance, so it can be scheduled while the ball
 * is still inactive, and StopCoroutine stops all of it together. PlayEffect and PlayDustEffect
 * return the reference keys from the effect manager's shader setup for the caller to hold.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

/// <summary>
/// ビンゴ抽選会演出で使用するビンゴボールに付与するクラス
/// </summary>
public class BingoBall : MonoBehaviour
{
	#region Serialize

	[SerializeField]
	private UISprite _numSpriteLeft;

	[SerializeField]
	private UISprite _numSpriteRight;

	[SerializeField]
	private UISprite _ballSprite;

	[SerializeField]
	private Transform _bottomPos;

	[SerializeField]
	private TweenPositionX _tweenPositionX;

	[SerializeField]
	private TweenPositionY _tweenPositionY;

	[SerializeField]
	private Vector2 _ballMovement;

	#endregion

	#region private

	/// <summary>
	/// Handles of coroutines this ball started on UIManager; StopCoroutine stops them through
	/// UIManager.
	/// </summary>
	private List<Coroutine> _inProcessCoroutines = new List<Coroutine>();

	private GameObject _effectObject;

	private GameObject _dustEffect1;

	private GameObject _dustEffect2;

	/// <summary>
	/// Stored by SetBallNum and read only when SetNumSprite runs.
	/// </summary>
	private int _ballNum;

	#endregion

	#region static

	public const string NUM_SPRITE_NAME_HEAD = "bingo_ball_";

	public const string TEXTURE_BINGOBALL_BACK = "bingo_ball_back";

	public const string TEXTURE_BINGOBALL_FRONT = "bingo_ball_front";

	public const float NUM_SPACE = 11f;

	#endregion

	void Start()
	{
		// Both digit sprites stay hidden until SetNumSprite shows them.
		this._numSpriteLeft.gameObject.SetActive(false);
		this._numSpriteRight.gameObject.SetActive(false);
	}

	/// <summary>
	/// ビンゴボールに表示する数字をセットする
	/// </summary>
	public void SetBallNum(int num)
	{
		this._ballNum = num;
	}

	/// <summary>
	/// ビンゴボールに表示する数字のスプライトのセットを行う
	/// </summary>
	public void SetNumSprite()
	{
		// A single digit is centred on the left sprite. From 10 up, the tens go on the left and
		// the units on the right, so 57 shows bingo_ball_5 at x -11 and bingo_ball_7 at x 11.
		// Negative numbers leave the sprites unchanged.
		if (this._ballNum >= 0 && this._ballNum <= 9)
		{
			this._numSpriteRight.gameObject.SetActive(false);
			this._numSpriteLeft.gameObject.SetActive(true);
			this._numSpriteLeft.transform.localPosition = Vector3.zero;
			this._numSpriteLeft.spriteName = NUM_SPRITE_NAME_HEAD + this._ballNum.ToString();
		}
		else if (this._ballNum >= 10)
		{
			this._numSpriteRight.gameObject.SetActive(true);
			this._numSpriteLeft.gameObject.SetActive(true);
			this._numSpriteLeft.spriteName = NUM_SPRITE_NAME_HEAD + (this._ballNum / 10).ToString();
			this._numSpriteRight.spriteName = NUM_SPRITE_NAME_HEAD + (this._ballNum % 10).ToString();
			Vector3 spriteTempPosition = Vector3.zero;
			// Two-digit numbers sit NUM_SPACE units either side of the centre.
			spriteTempPosition.x = NUM_SPACE * -1;
			this._numSpriteLeft.transform.localPosition = spriteTempPosition;
			spriteTempPosition.x = NUM_SPACE;
			this._numSpriteRight.transform.localPosition = spriteTempPosition;
		}
	}

	/// <summary>
	/// 変色用のスプライトをセットする
	/// </summary>
	public void SetBallSprite(bool isFront)
	{
		this._ballSprite.spriteName = isFront ? TEXTURE_BINGOBALL_FRONT : TEXTURE_BINGOBALL_BACK;
	}

	/// <summary>
	/// エフェクトのオブジェクトをインスタンス化し、参照キーを返す
	/// </summary>
	public List<string> PlayEffect(string effectName, bool isOnBottom)
	{
		var referenceKey = new List<string>();

		// Only one effect per ball is kept; a previous one is destroyed before the new one takes
		// its place.
		if (this._effectObject != null)
		{
			GameObject.Destroy(this._effectObject);
		}

		this._effectObject = GameObject.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
		this._effectObject.transform.parent = this.gameObject.transform;
		referenceKey.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(this._effectObject));
		// isOnBottom puts the effect at the bottom marker's local position; otherwise it goes at
		// the ball's origin.
		this._effectObject.transform.localPosition = isOnBottom ? this._bottomPos.transform.localPosition : Vector3.zero;
		this._effectObject.SetActive(true);

		return referenceKey;
	}

	/// <summary>
	/// 土煙エフェクトのオブジェクトをインスタンス化し、参照キーを返す
	/// </summary>
	public List<string> PlayDustEffect(string effectName, GameObject dustEffectContainer, float fallTime, float endWorldPosY, float delayTime)
	{
		var referenceKey = new List<string>();
		this._dustEffect1 = GameObject.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
		this._dustEffect2 = GameObject.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
		referenceKey.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(this._dustEffect1));
		referenceKey.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(this._dustEffect2));
		// Both dust copies are parented to the given container rather than to the ball. They stay
		// hidden until the coroutine positions and shows them.
		this._dustEffect1.transform.parent = dustEffectContainer.transform;
		this._dustEffect2.transform.parent = dustEffectContainer.transform;
		this._dustEffect1.SetActive(false);
		this._dustEffect2.SetActive(false);
		_inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlayDustEffect(fallTime, endWorldPosY ,delayTime)));
		return referenceKey;
	}

	private IEnumerator PlayDustEffect(float fallTime, float endWorldPosY ,float delayTime)
	{
		// The current objects are captured in locals, so a later PlayDustEffect call that
		// overwrites the fields does not change which objects this run moves and destroys.
		GameObject dustEffect1 = this._dustEffect1;
		GameObject dustEffect2 = this._dustEffect2;
		yield return new WaitForSeconds(delayTime + fallTime * 0.164f);//落下中、ボールが底面から2.9回下でエフェクトを出す
		Vector3 tmpPosition = this.gameObject.transform.position;
		// Each puff is placed below endWorldPosY by most of the current gap between the ball and
		// its bottom marker. With ball y 2.0, bottom y 1.8 and endWorldPosY 0, this puff lands at
		// y -0.19, and the second at -0.196.
		tmpPosition.y = endWorldPosY - (this.gameObject.transform.position.y - this._bottomPos.transform.position.y) * 0.95f;
		dustEffect1.transform.position = tmpPosition;
		dustEffect1.SetActive(true);
		yield return new WaitForSeconds(fallTime * 0.323f);//落下中、ボールが底面から1回下でエフェクトを出す
		tmpPosition = this.gameObject.transform.position;
		tmpPosition.y = endWorldPosY - (this.gameObject.transform.position.y - this._bottomPos.transform.position.y) * 0.98f;
		dustEffect2.transform.position = tmpPosition;
		dustEffect2.SetActive(true);
		// Timeline example: with delay 0.5 and fallTime 1, the first puff appears at 0.664 s and
		// the second at 0.987 s. Both are destroyed 0.4 s later, at 1.387 s.
		yield return new WaitForSeconds(0.4f);
		GameObject.Destroy(dustEffect1);
		GameObject.Destroy(dustEffect2);
	}

	public void StopCoroutine()
	{
		if(this._inProcessCoroutines.Count > 0)
		{
			foreach (var item in this._inProcessCoroutines)
			{
				// Null handles are skipped; every other recorded coroutine is stopped on
				// UIManager, where it was started.
				if(item != null)UIManager.GetInstance().StopCoroutine(item);
			}
		}
	}

	/// <summary>
	/// 落下用のアニメーションを再生する
	/// </summary>
	public void PlayTweenAnimation(Vector3 from, float delay)
	{
		// The tweens run from the given point to that point plus _ballMovement. For example, from
		// (0, 300) with movement (20, -400) gives x 0 to 20 and y 300 to -100.
		this._tweenPositionX.from = from.x;
		this._tweenPositionX.to = from.x + this._ballMovement.x;
		this._tweenPositionY.from = from.y;
		this._tweenPositionY.to = from.y + this._ballMovement.y;
		// Only the tween endpoints are set here; after the delay, the coroutine plays the fall
		// sound and activates the ball.
		_inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlayBallFallAnimation(delay)));
	}
	private IEnumerator PlayBallFallAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_sys_bng_ballfall_01", "se_sys_bng_ballfall_01");
		this.gameObject.SetActive(true);
	}

	public Vector2 GetBallMovement()
	{
		return this._ballMovement;
	}
}
