/*
 * Builds and drives a Spine character placed under a wrap transform. A load method instantiates
 * the skin prefab together with a stencil mask sprite and a hidden, scaled-up mask-out sprite, and
 * both sprites share one cloned mask material. OutFrame shows the mask-out sprite, moves the
 * objects to other layers and tweens the character outward for the evolve sequence.
 * WaitReturnFrame tweens it back and then calls SetDefaultLayer, which restores layers and sorting
 * orders and hides the mask-out sprite. SetAnimationEnable and WaitChangeFace switch the animation
 * and face skins, and Clear destroys the objects and materials the load created.
 */
using System.Linq;
using Cute;
using static Cute.Toolbox;
using Spine.Unity;
using UnityEngine;

namespace Wizard.Battle.Player.ClassCharacter
{
	public class SpineObject
	{
		//生成したオブジェクト
		public GameObject _spineObject;

		public SkeletonMecanim _skeletonMecanim { get; private set; }

		public Animator _animator { get; private set; }

		protected Transform _animationTransform;

		/// <summary>
		/// Its material gets the same _Stencil value that SetMaterialInfo writes into the Spine
		/// materials.
		/// </summary>
		public SpriteRenderer _maskSprite { get; protected set; }

		/// <summary>
		/// Scaled 30x and kept inactive until OutFrame; SetDefaultLayer hides it again.
		/// </summary>
		protected SpriteRenderer _maskOutSprite;

		/// <summary>
		/// _spineMaterial and _maskMaterial are clones owned by this object, so Clear destroys them
		/// along with the objects.
		/// </summary>
		protected Material _spineMaterial;

		protected Material _maskMaterial;

		protected readonly string ANIMATION_TRANSFORM_NAME = "AnimationTransform";

		/// <summary>
		/// WaitReturnFrame tweens the character back to this scale; with the correction factor it
		/// is (6.42, 6.42, 20.544).
		/// </summary>
		protected readonly Vector3 SPINE_DEFAULT_SCALE = new Vector3(6.4f, 6.4f, 20.48f) * SPINE_CORRECTION_SCALE;

		protected readonly Vector3 SPINE_EVOLVE_ROTATION = new Vector3(-29f, 0f, 0f);

		protected readonly Vector3 OUT_OF_FRAME_POSITION = new Vector3(3f, 2f, -6f);

		protected readonly Vector3 BILLBOARD_ROTATE_EVOLVE = new Vector3(-29f, 0f, 0f);

		/// <summary>
		/// Target scale for PlayerHighRankSpineClassCharacter in the high-rank OutFrame path.
		/// </summary>
		protected readonly Vector3 SPINE_EVOLVE_SCALE = new Vector3(5.8f, 6.5f, 20.48f) * SPINE_CORRECTION_SCALE;

		public static readonly Vector3 BILLBOARD_ROTATE = new Vector3(-12f, 0f, 0f);

		public static readonly Vector3 BILLBOARD_ROTATE_REVERSE_VERTICAL = new Vector3(-12f, 0f, 180f);

		public static readonly Vector3 OPPONENT_MECANIM_POSITION = new Vector3(0f, -0.2f, 0f);

		/// <summary>
		/// Low-rank evolve target scale, computed at load from the prefab's AnimationTransform
		/// scale.
		/// </summary>
		protected Vector3 _spineEvolveScale;

		public bool IsBack { get; private set; }

		public bool IsNoEvolveShift { get; private set; }

		public bool IsOpponentReverse { get; private set; }

		protected ClassCharacterBase _character;

		public const float SPINE_CORRECTION_SCALE = 1.003125f;

		/// <summary>
		/// Same value as the literal factor applied to the y component of _spineEvolveScale.
		/// </summary>
		public const float SPINE_ORTHO_SCALE_Y = 1.1207f;

		/// <summary>
		/// High-rank characters use a per-skin mask texture and the others use a shared one, with a
		/// separate shared mask for skins that Global.IsSnCollabSkin accepts. For non-high-rank
		/// characters int.Parse throws if skinId is not an integer.
		/// </summary>
		private string MaskTextureName(string skinId)
		{
			if (_character is HighRankSpineClassCharacter)
			{
				return "tx_Encampment_" + skinId + "_mask";
			}
			if (Global.IsSnCollabSkin(int.Parse(skinId)))
			{
				return "tx_Encampment_sn_mask";
			}
			return "tx_encampment_mask";
		}

		/// <summary>
		/// Clones the renderer's main material, sets its _Stencil and keeps the clone in
		/// _spineMaterial so that Clear can destroy it. The loop then handles only non-null entries
		/// in materials whose _Stencil differs from the requested value.
		/// </summary>
		private void SetMaterialInfo(MeshRenderer meshRenderer, int stencil)
		{
			_spineMaterial = Object.Instantiate(meshRenderer.material);
			_spineMaterial.SetInt("_Stencil", stencil);
			meshRenderer.material = _spineMaterial;
			for (int i = 0; i < meshRenderer.materials.Length; i++)
			{
				Material material = meshRenderer.materials[i];
				if (material != null && material.GetInt("_Stencil") != stencil)
				{
					meshRenderer.materials[i] = Object.Instantiate(material);
					meshRenderer.materials[i].SetInt("_Stencil", stencil);
				}
			}
		}

		/// <summary>
		/// FromResourcesにPrefabを配置してスキンで回している
		/// </summary>
		public void LoadAndSetTest(string skinId, ClassCharacterBase character, Transform wrapObject, bool isBack = false)
		{
			// The spine reference is reset first, so a missing prefab leaves it null.
			// IsOpponentReverse is not assigned in this method, so it keeps whatever value it
			// already had.
			_spineObject = null;
			_character = character;
			IsBack = isBack;
			IsNoEvolveShift = _character.IsNoEvolveShift();
			GameObject original = Resources.Load<GameObject>("Jpn/Ui/ClassChar/Prefab/class_" + skinId);
			// Unlike LoadAndSet, this method creates the mask sprites only when the prefab loads.
			if (original != null)
			{
				_maskSprite = new GameObject().AddComponent<SpriteRenderer>();
				_maskSprite.sprite = Resources.Load<Sprite>("Jpn/Ui/ClassChar/Textures/" + MaskTextureName(skinId));
				_maskMaterial = Object.Instantiate(Resources.Load<Material>("Jpn/Ui/ClassChar/Materials/mt_encampment_mask"));
				_maskMaterial.SetInt("_Stencil", character.GetStencil());
				_maskSprite.material = _maskMaterial;
				_maskSprite.transform.parent = wrapObject;
				_maskSprite.transform.localPosition = character.GetMaskImagePosition();
				_maskSprite.transform.localScale = Vector3.one * 0.46f;
				_maskSprite.gameObject.layer = 15;
				_maskSprite.sortingOrder = character.GetMaskSortingOrder(IsBack);
				_maskSprite.name = "SpineMask";
				_maskSprite.transform.localRotation = character.GetMaskImageRotation();
				_maskOutSprite = new GameObject().AddComponent<SpriteRenderer>();
				_maskOutSprite.sprite = Resources.Load<Sprite>("Jpn/Ui/ClassChar/Textures/tx_encampment_mask_out");
				_maskOutSprite.material = _maskMaterial;
				_maskOutSprite.transform.parent = wrapObject;
				_maskOutSprite.transform.localPosition = character.GetMaskImagePosition();
				_maskOutSprite.transform.localScale = new Vector3(30f, 30f, 1f);
				_maskOutSprite.gameObject.layer = 10;
				_maskOutSprite.sortingOrder = character.GetMaskSortingOrder(IsBack);
				_maskOutSprite.name = "SpineMaskOut";
				_maskOutSprite.gameObject.SetActive(false);
				// High-rank prefabs hold both sides as children named front and back, and only the
				// one matching IsBack is instantiated. If that child is missing, the method
				// returns with _spineObject still null and the mask sprites left in place.
				if (character is HighRankSpineClassCharacter)
				{
					GameObject sideObject = null;
					foreach (Transform child in original.transform)
					{
						if (child.gameObject.name == (IsBack ? "back" : "front"))
						{
							sideObject = child.gameObject;
							break;
						}
					}
					if (sideObject != null)
					{
						original = sideObject;
					}
					else
					{
						return;
					}
				}
				_spineObject = Object.Instantiate(original);
				// OutFrame and the evolve scale below both read this transform, so the prefab
				// needs a child with this name.
				_animationTransform = _spineObject.transform.Find(ANIMATION_TRANSFORM_NAME);
				MotionUtils.SetLayerAll(_spineObject, 15);
				Transform transform = _spineObject.transform;
				transform.parent = wrapObject;
				transform.localPosition = character.GetSpinePosition();
				transform.localScale = character.ConvertSpineScale(transform.localScale);
				transform.localEulerAngles = GetDefaultRotate();
				_skeletonMecanim = transform.GetComponentInChildren<SkeletonMecanim>();
				if (IsOpponentReverse)
				{
					_skeletonMecanim.transform.localPosition = OPPONENT_MECANIM_POSITION;
				}
				MeshRenderer meshRenderer = _skeletonMecanim.GetComponent<MeshRenderer>();
				meshRenderer.sortingOrder = character.GetSpineSortingOrder(IsBack);
				_animator = transform.GetComponentInChildren<Animator>();
				_animator.speed = 1f;
				SetMaterialInfo(meshRenderer, character.GetStencil());
				// Example: with an AnimationTransform scale of (-1, 1, 1), Abs gives (1, 1, 1),
				// which yields x 6.42·1.3 = 8.346, y 6.42·1.1207·1.3 ≈ 9.353 and z 20.544·1.3 ≈
				// 26.707.
				_spineEvolveScale = new Vector3(SPINE_DEFAULT_SCALE.x * Mathf.Abs(_animationTransform.localScale.x), SPINE_DEFAULT_SCALE.y * Mathf.Abs(_animationTransform.localScale.y) * 1.1207f, SPINE_DEFAULT_SCALE.z * Mathf.Abs(_animationTransform.localScale.z)) * 1.3f;
			}
		}

		/// <summary>
		/// Loads the mask textures, the material and the skin prefab through the resource manager's
		/// typed paths. The mask sprites are created before the prefab is loaded, so they exist
		/// even when the prefab is missing and _spineObject stays null.
		/// </summary>
		public void LoadAndSet(string skinId, ClassCharacterBase character, Transform wrapObject, bool isBack = false)
		{
			IsBack = isBack;
			_character = character;
			IsNoEvolveShift = _character.IsNoEvolveShift();
			IsOpponentReverse = _character.IsOpponentReverse();
			_maskSprite = new GameObject().AddComponent<SpriteRenderer>();
			_maskSprite.sprite = Cute.Toolbox.ResourcesManager.LoadObject<Sprite>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(MaskTextureName(skinId), Cute.ResourcesManager.AssetLoadPathType.ClassCharaTexture, true), true, false);
			_maskMaterial = Object.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject<Material>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("mt_encampment_mask", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial, true), true, false));
			_maskMaterial.SetInt("_Stencil", character.GetStencil());
			_maskSprite.material = _maskMaterial;
			_maskSprite.transform.parent = wrapObject;
			_maskSprite.transform.localPosition = character.GetMaskImagePosition();
			_maskSprite.transform.localScale = Vector3.one * 0.46f;
			_maskSprite.gameObject.layer = 15;
			_maskSprite.sortingOrder = character.GetMaskSortingOrder(IsBack);
			_maskSprite.name = "SpineMask";
			_maskSprite.transform.localRotation = character.GetMaskImageRotation();
			_maskOutSprite = new GameObject().AddComponent<SpriteRenderer>();
			_maskOutSprite.sprite = Cute.Toolbox.ResourcesManager.LoadObject<Sprite>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_encampment_mask_out", Cute.ResourcesManager.AssetLoadPathType.ClassCharaTexture, true), true, false);
			_maskOutSprite.material = _maskMaterial;
			_maskOutSprite.transform.parent = wrapObject;
			_maskOutSprite.transform.localPosition = character.GetMaskImagePosition();
			_maskOutSprite.transform.localScale = new Vector3(30f, 30f, 1f);
			_maskOutSprite.gameObject.layer = 10;
			_maskOutSprite.sortingOrder = character.GetMaskSortingOrder(IsBack);
			_maskOutSprite.name = "SpineMaskOut";
			_maskOutSprite.gameObject.SetActive(false);
			_spineObject = null;
			GameObject original = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId, Cute.ResourcesManager.AssetLoadPathType.ClassCharaSpine, true), true, false);
			if (original != null)
			{
				// Same side selection as LoadAndSetTest: only the front or back child is used, and
				// without it the method returns after the masks have been built.
				if (character is HighRankSpineClassCharacter)
				{
					GameObject sideObject = null;
					foreach (Transform child in original.transform)
					{
						if (child.gameObject.name == (IsBack ? "back" : "front"))
						{
							sideObject = child.gameObject;
							break;
						}
					}
					if (sideObject != null)
					{
						original = sideObject;
					}
					else
					{
						return;
					}
				}
				_spineObject = Object.Instantiate(original);
				_animationTransform = _spineObject.transform.Find(ANIMATION_TRANSFORM_NAME);
				MotionUtils.SetLayerAll(_spineObject, 15);
				Transform transform = _spineObject.transform;
				transform.parent = wrapObject;
				transform.localPosition = character.GetSpinePosition();
				transform.localScale = character.ConvertSpineScale(transform.localScale);
				transform.localEulerAngles = GetDefaultRotate();
				_skeletonMecanim = transform.GetComponentInChildren<SkeletonMecanim>();
				if (IsOpponentReverse)
				{
					_skeletonMecanim.transform.localPosition = OPPONENT_MECANIM_POSITION;
				}
				MeshRenderer meshRenderer = _skeletonMecanim.GetComponent<MeshRenderer>();
				meshRenderer.sortingOrder = character.GetSpineSortingOrder(IsBack);
				_animator = transform.GetComponentInChildren<Animator>();
				_animator.speed = 1f;
				SetMaterialInfo(meshRenderer, character.GetStencil());
				_spineEvolveScale = new Vector3(SPINE_DEFAULT_SCALE.x * Mathf.Abs(_animationTransform.localScale.x), SPINE_DEFAULT_SCALE.y * Mathf.Abs(_animationTransform.localScale.y) * 1.1207f, SPINE_DEFAULT_SCALE.z * Mathf.Abs(_animationTransform.localScale.z)) * 1.3f;
			}
		}

		/// <summary>
		/// Reversed opponents get the same tilt plus a 180° turn about Z.
		/// </summary>
		private Vector3 GetDefaultRotate()
		{
			if (IsOpponentReverse)
			{
				return BILLBOARD_ROTATE_REVERSE_VERTICAL;
			}
			return BILLBOARD_ROTATE;
		}

		//リソースの破棄
		public void Clear()
		{
			// Each reference is set to null after it is destroyed, so a second call finds nothing
			// left to destroy.
			if (_spineObject != null)
			{
				Object.Destroy(_spineObject);
			}
			if (_maskSprite != null)
			{
				Object.Destroy(_maskSprite.gameObject);
			}
			if (_maskOutSprite != null)
			{
				Object.Destroy(_maskOutSprite.gameObject);
			}
			if (_spineMaterial != null)
			{
				Object.Destroy(_spineMaterial);
			}
			if (_maskMaterial != null)
			{
				Object.Destroy(_maskMaterial);
			}
			_spineObject = null;
			_skeletonMecanim = null;
			_animator = null;
			_maskSprite = null;
			_maskOutSprite = null;
			_spineMaterial = null;
			_maskMaterial = null;
		}

		//指定されたフェイス切り替え用
		public void WaitChangeFace(string faceStr)
		{
			if (!(_skeletonMecanim != null))
			{
				return;
			}
			_ = _skeletonMecanim.skeleton;
			// The current skin stays unchanged when the skeleton data has no skin with this name.
			if (_skeletonMecanim.skeleton.Data.Skins.Any(a => a.Name == faceStr))
			{
				_skeletonMecanim.skeleton.SetSkin(faceStr);
			}
		}

		/// <summary>
		/// キャラクターが覚醒演出に入った時にリソースをフレーム外に再配置
		/// </summary>
		public void OutFrame(bool isHighRank = true)
		{
			// Does nothing before a load has created the mask sprites.
			if (_maskOutSprite == null)
			{
				return;
			}
			_maskOutSprite.gameObject.SetActive(true);
			if (_spineObject != null)
			{
				// In the high-rank path the objects move to layer 13, and only
				// PlayerHighRankSpineClassCharacter is tweened, in rotation and scale but not
				// position.
				if (isHighRank)
				{
					_maskOutSprite.gameObject.layer = 13;
					_spineObject.layer = 13;
					_skeletonMecanim.gameObject.layer = 13;
					if (_character is PlayerHighRankSpineClassCharacter)
					{
						iTween.RotateTo(_spineObject, iTween.Hash("rotation", BILLBOARD_ROTATE_EVOLVE, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
						iTween.ScaleTo(_spineObject, iTween.Hash("scale", SPINE_EVOLVE_SCALE, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
					}
				}
				else
				{
					// The low-rank path raises both the Spine mesh and the mask-out sprite to
					// sorting order 1000 on layer 10; SetDefaultLayer later restores the
					// character's own orders.
					if (_skeletonMecanim != null)
					{
						_spineObject.layer = 10;
						_skeletonMecanim.gameObject.layer = 10;
						_skeletonMecanim.gameObject.GetComponent<MeshRenderer>().sortingOrder = 1000;
						_maskOutSprite.sortingOrder = 1000;
					}
					// No-shift characters keep their position and scale and only change layer.
					if (IsNoEvolveShift)
					{
						_maskOutSprite.gameObject.layer = 13;
						_spineObject.layer = 13;
						_skeletonMecanim.gameObject.layer = 13;
						return;
					}
					// The target is offset by the AnimationTransform's local position; for
					// example, an offset of (0, 1, 0) gives (3, 3, -6). All three tweens last 0.3
					// s.
					iTween.MoveTo(_spineObject, iTween.Hash("position", OUT_OF_FRAME_POSITION + _animationTransform.localPosition, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
					iTween.ScaleTo(_spineObject, iTween.Hash("scale", _spineEvolveScale, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
					iTween.RotateTo(_spineObject, iTween.Hash("rotation", SPINE_EVOLVE_ROTATION, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
				}
			}
		}

		/// <summary>
		/// Evolve skins keep the Animator enabled and pause it through speed. The previous argument
		/// only matters here: when the state changes, the idle motion replays from time 0, using
		/// evo_idle_normal if isEvolved is true and battle_idle_normal otherwise.
		/// </summary>
		public void SetAnimationEnable(bool isAnimation, bool previous, bool isEvolveSkin = false, bool isEvolved = false)
		{
			if (!(_animator == null))
			{
				if (isEvolveSkin)
				{
					if (previous != isAnimation)
					{
						ClassCharaPrm.MotionType motionType = (isEvolved ? ClassCharaPrm.MotionType.evo_idle_normal : ClassCharaPrm.MotionType.battle_idle_normal);
						_animator.Play(motionType.ToString(), 0, 0f);
					}
					_animator.speed = (isAnimation ? 1 : 0);
					return;
				}
				// Toggling the object off and on resets the Animator before it is enabled or
				// stopped.
				_animator.gameObject.SetActive(value: false);
				_animator.gameObject.SetActive(value: true);
				if (isAnimation)
				{
					_animator.enabled = true;
					return;
				}
				// When stopped, the face falls back to skin_01 if that skin exists, and one
				// skeleton update applies the change because the Animator no longer drives it.
				_animator.enabled = false;
				string faceStr = ClassCharaPrm.FaceType.skin_01.ToString();
				if (_skeletonMecanim.skeleton.Data.Skins.Any(a => a.Name == faceStr))
				{
					_skeletonMecanim.skeleton.SetSkin(faceStr);
				}
				_skeletonMecanim.skeleton.Update(Time.deltaTime);
			}
		}

		/// <summary>
		/// ユニットのObjをもとの位置に戻す
		/// </summary>
		public System.Collections.IEnumerator WaitReturnFrame(Vector3 position, bool isHighRank = true)
		{
			// High-rank characters only reverse scale and rotation over 0.24 s, while low-rank
			// ones also move to the given position over 0.3 s. The wait of 0.3 s or 0.33 s
			// outlasts the tweens, so layers reset after the motion ends.
			if (_spineObject != null && !IsNoEvolveShift)
			{
				if (!isHighRank)
				{
					iTween.MoveTo(_spineObject, iTween.Hash("position", position, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
				}
				iTween.ScaleTo(_spineObject, iTween.Hash("scale", SPINE_DEFAULT_SCALE, "time", isHighRank ? 0.24f : 0.3f, "easetype", iTween.EaseType.easeInExpo));
				iTween.RotateTo(_spineObject, iTween.Hash("rotation", GetDefaultRotate(), "time", isHighRank ? 0.24f : 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
			}
			yield return new WaitForSeconds(isHighRank ? 0.3f : 0.33f);
			if (!IsNoEvolveShift)
			{
				SetDefaultLayer(isHighRank);
			}
		}

		public void SetDefaultLayer(bool isHighRank)
		{
			if (_spineObject != null)
			{
				// OutFrame moves the mask-out sprite to layer 13 only in the high-rank or no-shift
				// cases, so only those cases move it back to 10.
				if (isHighRank || IsNoEvolveShift)
				{
					_maskOutSprite.gameObject.layer = 10;
				}
				_spineObject.layer = 15;
				_skeletonMecanim.gameObject.layer = 15;
			}
			if (_skeletonMecanim != null)
			{
				// Undoes the sorting order 1000 set by the low-rank OutFrame path.
				_skeletonMecanim.gameObject.GetComponent<MeshRenderer>().sortingOrder = _character.GetSpineSortingOrder(IsBack);
				_maskOutSprite.sortingOrder = _character.GetMaskSortingOrder(IsBack);
				_maskSprite.sortingOrder = _character.GetMaskSortingOrder(IsBack);
			}
			if (_maskOutSprite != null)
			{
				_maskOutSprite.gameObject.SetActive(value: false);
			}
		}
	}
}
