/// <summary>
/// Drives a 3D character model's materials and secondary transforms every frame. Start derives a
/// character id from the object name and, outside test scenes, requests mesh loading. Update then
/// builds the display quad in one frame and collects the renderer materials on the next, picking
/// the face, hair, eye and body materials by name. Update also feeds eye highlight vectors to the
/// eye material each frame. LateUpdate reads the first Animator's current clip, maps
/// head-attachment transforms onto shader properties, and toggles the prop, evolve state and
/// post-effect fade when the extra motion starts or ends. It then copies body bones onto the face,
/// tail and prop rigs, and Destroy releases the materials, quad mesh, render texture and post
/// effect.
/// </summary>
public class Charactor3dInformation : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] Meshes;
	public UnityEngine.Material[] Materials;
	public UnityEngine.Animator[] Animators;
	public UnityEngine.Transform[] LeftEyeInfoObject;
	public UnityEngine.Transform[] RightEyeInfoObject;
	public Effect3dInformation EffectInfo;
	public UnityEngine.Transform BodyNeck;
	public UnityEngine.Transform FaceNeck;
	public UnityEngine.Transform BodyHead;
	public UnityEngine.Transform FaceHead;
	public UnityEngine.Transform BodyHip;
	public UnityEngine.Transform TailHip;
	public UnityEngine.Transform BodyProp;
	public UnityEngine.Transform PropProp;
	public UnityEngine.GameObject Prop;
	public UnityEngine.Transform HeadAttach;
	public UnityEngine.Transform HeadCenterOffset;
	public UnityEngine.Transform HeadTubeCenterOffset;
	public UnityEngine.Transform HeadAttachR;
	public UnityEngine.Transform HeadAttachL;
	private UnityEngine.Material EyeMaterial;
	private UnityEngine.Material FaceSkinMaterial;
	private UnityEngine.Material HairMaterial;
	private UnityEngine.Material BodyMaterial;
	public UnityEngine.GameObject Quad;
	/// <summary>
	/// Name of the clip seen in the previous LateUpdate, used to detect motion changes; it starts
	/// empty, so the first clip always counts as a change.
	/// </summary>
	private string _oldMotion = "";
	/// <summary>
	/// Set in Start by stripping "chr" and "(Clone)" from the object name, so "chr3606(Clone)"
	/// becomes "3606", then compared with literal ids in LateUpdate.
	/// </summary>
	private string _characterId = "";
	private Wizard.Battle.Player.ClassCharacter.Class3dCharacterBase _characterBase;
	private bool _isInitialized;
	private bool _isLoadMesh;
	private bool _isLoadedMesh;
	private System.Collections.Generic.List<UnityEngine.Mesh> _meshList = new System.Collections.Generic.List<UnityEngine.Mesh>();
	public bool IsTestScene;
	private Class3dPostImageEffect _postEffect;
	/// <summary>
	/// Prop is activated here because Initialize finds its MeshRenderer with
	/// GetComponentsInChildren, which by default skips inactive objects.
	/// </summary>
	private void Start()
	{
		var chrName = this.name;
		chrName = chrName.Replace("chr", "");
		this._characterId = chrName.Replace("(Clone)", "");
		if (this.Prop != null)
		{
			this.Prop.SetActive(true);
		}
		// Test scenes never load the quad mesh; Update initializes them directly on the first
		// frame.
		if (this.IsTestScene) {
			return;
		}
		this._isLoadMesh = true;
	}
	private void Update()
	{
		// Normally this is false on the first frame, because the mesh is loaded below, so
		// Initialize runs one frame after InitializeMesh.
		if ((this._isLoadedMesh && !this._isInitialized) || (this.IsTestScene && !this._isInitialized))
		{
			this.Initialize();
			this._isInitialized = true;
		}
		if (this._isLoadMesh && !this._isLoadedMesh)
		{
			// Passes the stored fields back in, so values given by an earlier external
			// InitializeMesh call are kept rather than cleared.
			this.InitializeMesh(this._characterBase, this._postEffect);
			this._isLoadedMesh = true;
		}
		// Each vector packs an eye object's local position in xyz and its local x scale in w, so
		// LeftEyeInfoObject needs three entries and RightEyeInfoObject needs two.
		if (this.EyeMaterial != null)
		{
			var vectorL = new UnityEngine.Vector4[]{
				new UnityEngine.Vector4(this.LeftEyeInfoObject[0].localPosition.x, this.LeftEyeInfoObject[0].localPosition.y, this.LeftEyeInfoObject[0].localPosition.z, this.LeftEyeInfoObject[0].localScale.x),
				new UnityEngine.Vector4(this.LeftEyeInfoObject[1].localPosition.x, this.LeftEyeInfoObject[1].localPosition.y, this.LeftEyeInfoObject[1].localPosition.z, this.LeftEyeInfoObject[1].localScale.x),
				new UnityEngine.Vector4(this.LeftEyeInfoObject[2].localPosition.x, this.LeftEyeInfoObject[2].localPosition.y, this.LeftEyeInfoObject[2].localPosition.z, this.LeftEyeInfoObject[2].localScale.x),
			};
			this.EyeMaterial.SetVectorArray("_HighParam1", vectorL);
			var vectorR = new UnityEngine.Vector4[]{
				new UnityEngine.Vector4(this.RightEyeInfoObject[0].localPosition.x, this.RightEyeInfoObject[0].localPosition.y, this.RightEyeInfoObject[0].localPosition.z, this.RightEyeInfoObject[0].localScale.x),
				new UnityEngine.Vector4(this.RightEyeInfoObject[1].localPosition.x, this.RightEyeInfoObject[1].localPosition.y, this.RightEyeInfoObject[1].localPosition.z, this.RightEyeInfoObject[1].localScale.x),
			};
			this.EyeMaterial.SetVectorArray("_HighParam2", vectorR);
		}
	}
	private void Initialize()
	{
		var meshList = this.GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>();
		UnityEngine.MeshRenderer propMeshRender = null;
		if (this.Prop != null)
		{
			var meshRenderers = this.Prop.GetComponentsInChildren<UnityEngine.MeshRenderer>();
			if (meshRenderers.Length > 0)
			{
				propMeshRender = meshRenderers[0];
			}
		}
		// The array is sized to the total material count across all skinned renderers, plus one
		// slot for the prop material.
		var matLength = 0;
		foreach (var renderer in meshList)
		{
			// Reading Renderer.materials makes Unity instantiate per-renderer copies, so the
			// sharedMaterials read below are those instances; that is why Destroy may destroy
			// them.
			var mats = renderer.materials;
			matLength += mats.Length;
		}
		matLength += (propMeshRender != null) ? 1 : 0;
		this.Materials = new UnityEngine.Material[matLength];
		var matIndex = 0;
		foreach (var renderer in meshList)
		{
			var materials = renderer.materials;
			for (var i = 0; i < materials.Length; ++i)
			{
				// Reassigns each material's shader to whatever Shader.Find returns for the same
				// shader name.
				renderer.sharedMaterials[i].shader = UnityEngine.Shader.Find(materials[i].shader.name);
				this.Materials[matIndex] = renderer.sharedMaterials[i];
				// Matching is by substring, and later matches overwrite earlier ones, so the last
				// material whose name contains a key wins; one name can fill several fields.
				if (renderer.sharedMaterials[i].name.Contains("face"))
				{
					this.FaceSkinMaterial = renderer.sharedMaterials[i];
				}
				if (renderer.sharedMaterials[i].name.Contains("hair"))
				{
					this.HairMaterial = renderer.sharedMaterials[i];
				}
				if (renderer.sharedMaterials[i].name.Contains("eye"))
				{
					this.EyeMaterial = renderer.sharedMaterials[i];
				}
				if (renderer.sharedMaterials[i].name.Contains("bdy"))
				{
					this.BodyMaterial = renderer.sharedMaterials[i];
				}
				matIndex++;
			}
		}

		// The prop material takes the final slot reserved above.
		if (propMeshRender != null) {
			propMeshRender.sharedMaterial.shader = UnityEngine.Shader.Find(propMeshRender.sharedMaterial.shader.name);
			this.Materials[matIndex] = propMeshRender.sharedMaterial;
		}

		this.InitializeMaterials();
		// Prop is hidden again after its material is captured; LateUpdate shows it only while the
		// extra motion plays.
		this.EffectInfo = this.GetComponent<Effect3dInformation>();
		if (this.Prop != null)
		{
			this.Prop.SetActive(false);
		}
	}
	public void OnApplicationFocus(bool focus)
	{
		// Materials are reset to their defaults whenever the application regains focus.
		if (focus)
		{
			this.InitializeMaterials();
		}
	}
	/// <summary>
	/// 初期化マテリアル
	/// </summary>
	public void InitializeMaterials()
	{
		// Null entries are skipped, which also covers slots cleared by Destroy.
		foreach (var mat in this.Materials)
		{
			if (mat == null) {
				continue;
			}
			mat.SetColor("_GlobalToonColor", UnityEngine.Color.white);
			mat.SetColor("_GlobalRimColor", UnityEngine.Color.white);
			mat.SetFloat("_GlobalOutlineWidth", 1);
			mat.SetFloat("_GlobalOutlineOffset", 1);

			// sceneの影響受けないように
			mat.SetColor("_Global_FogColor", new UnityEngine.Color(0.76f, 1.0f, 1.0f, 1.0f));
			mat.SetVector("_Global_FogMinDistance", UnityEngine.Vector4.zero);
			mat.SetVector("_Global_FogLength", new UnityEngine.Vector4(1000.0f, 1000.0f, 1000.0f, 1000.0f));
			mat.SetInt("_Global_MaxDensity", 1);
			mat.SetFloat("_Global_MaxHeight", 100.0f);

			// スキル演出重なった時に背景に引っ張られないように
			mat.SetVector("_Global_FogWorld_Origin", UnityEngine.Vector4.zero);
            
			// 色の初期化
			mat.SetColor("_LightColorWizard", UnityEngine.Color.white);

			mat.SetFloat("_RimStep", 0.5f);
			mat.SetFloat("_RimStep2", 0.1f);
			mat.SetFloat("_RimSpecRate", 0.5f);
		}
	}
	/// <summary>
	/// Updates the information of 3DModel.
	/// </summary>
	private void LateUpdate()
	{
		// Only layer 0 of the first Animator is read; that Animator must exist.
		var animations = this.Animators[0].GetCurrentAnimatorClipInfo(0);
		if (animations != null && animations.Length > 0)
		{
			var motion = animations[0].clip.name;
			// The first motion type, in enum declaration order, whose name occurs in the clip name
			// is sent to EffectInfo.
			foreach (ClassCharaPrm.MotionType type in System.Enum.GetValues(typeof(ClassCharaPrm.MotionType)))
			{
				if (motion.Contains(type.ToString()))
				{
					if (this.EffectInfo) {
						this.EffectInfo.UpdateInfo(type);
					}
					break;
				}
			}

			// Update Material
			var faceScale = this.HeadAttach.localScale; // Main Toon Color
			var faceColor = new UnityEngine.Color(faceScale.x, faceScale.y, faceScale.z);
			var main = this.HeadAttach.localRotation * UnityEngine.Vector3.up; // Main Light Direction
			foreach (var mat in this.Materials)
			{
				if (mat == null) {
					continue;
				}
				mat.SetColor("_CharaColor", faceColor);
				mat.SetVector("_WorldSpaceLightPosWizard", main);
			}

			var extraString = ClassCharaPrm.MotionType.extra.ToString();
			// Evolve is switched only on the frame the clip becomes or stops being exactly
			// "extra", and only for player characters.
			if (this._characterBase != null) {
				if (this._characterBase.IsPlayer) {
					if (motion.Equals(extraString) && !this._oldMotion.Equals(extraString)) {
						this._characterBase.EnableEvolve(true);
					} else if (!motion.Equals(extraString) && this._oldMotion.Equals(extraString)) {
						this._characterBase.EnableEvolve(false);
					}
				}
			}

			if (this._postEffect != null) {
				if (motion.Equals(extraString)) {
					var state = this.Animators[0].GetCurrentAnimatorStateInfo(0);
					// 1秒間にどの程度アニメーションが進んだか 3.74s=1.0の97～99でフェードアウトが終わるように
					var diffTime = animations.Length * state.normalizedTime;
					// フレームに変換
					var frame = (int)(85f * diffTime) + 1;

					// Past the end frame the threshold snaps to its end value; before the start
					// frame it is held at the default.
					if (this._postEffect._param.FadeOutEndFrame <= frame)
					{
						// フェードアウト終了
						this._postEffect._param.DiffusionThreshold = this._postEffect._param.EndDiffusionThreshold;
					}
					else if (this._postEffect._param.FadeOutStartFrame <= frame)
					{
						// フェードアウト処理
						var length = this._postEffect._param.FadeOutEndFrame - this._postEffect._param.FadeOutStartFrame;

						// Each frame Lerp closes a 1/length share of the remaining gap, e.g. 10%
						// per frame for length 10, so the value eases toward the end value and
						// snaps there at FadeOutEndFrame; a zero length leaves t at 0 and the
						// value unchanged.
						var t = 0.0f;
						if (0.0f < length)
						{
							t = 1.0f / (float)length;
						}
						this._postEffect._param.DiffusionThreshold = UnityEngine.Mathf.Lerp(this._postEffect._param.DiffusionThreshold, this._postEffect._param.EndDiffusionThreshold, t);
					}
					else
					{
						// フェードアウト前.一応初期値に設定しておく
						this._postEffect._param.DiffusionThreshold = this._postEffect._param.DefaultDiffusionThreshold;
					}
				}
			}

			// 体材質.Queue小さすぎの場合、Ibexの後ろ="1999"に変更
			if (motion != this._oldMotion) {
				// Runs only on a motion change. Idle clips set 1999 first, and the listed id and
				// motion combinations then override it with 2001; any other clip keeps the
				// previous queue.
				if (this.BodyMaterial != null) {
					if (motion.Contains(ClassCharaPrm.MotionType.idle.ToString()))
					{
						// Idle
						this.BodyMaterial.renderQueue = 1999;
					}
					if ((this._characterId == "3606" && motion.Contains("extra_2"))
						|| (this._characterId == "3603" && (motion.Contains("extra_2") || motion.Contains("shock") || motion == "positive"))
						|| (this._characterId == "3617" && motion.Contains("nagative_2_a")))
					{
						this.BodyMaterial.renderQueue = 2001;
					}
				}
			}

			// Prop
			if (this.Prop != null)
			{
				// As with evolve, the prop is shown or hidden only on the frames the motion enters
				// or leaves "extra".
				if (motion.Equals(extraString) && !this._oldMotion.Equals(extraString))
				{
					this.Prop.SetActive(true);
				}
				else if(!motion.Equals(extraString) && this._oldMotion.Equals(extraString))
				{
					this.Prop.SetActive(false);
				}
			}
			// Updated after every edge check above, so those checks compare against the previous
			// frame's clip.
			this._oldMotion = motion;
		}
		// Hair gets a head centre offset along both up and forward. Face and eye get a centre
		// offset along forward only, from HeadTubeCenterOffset.
		if (this.HeadCenterOffset != null && this.FaceSkinMaterial != null) {
			var forward = this.BodyHead.forward;
			var up = this.BodyHead.up;
			var offset = this.BodyHead.position + up * this.HeadCenterOffset.localPosition.y + forward * this.HeadCenterOffset.localPosition.z;
			var tubeOffset = this.BodyHead.position + forward * this.HeadTubeCenterOffset.localPosition.z;
			this.FaceSkinMaterial.SetVector("_FaceCenterPos", tubeOffset);
			this.HairMaterial.SetVector("_FaceCenterPos", offset);
			this.EyeMaterial.SetVector("_FaceCenterPos", tubeOffset);
			this.FaceSkinMaterial.SetVector("_FaceUp", up);
			this.HairMaterial.SetVector("_FaceUp", up);
			this.EyeMaterial.SetVector("_FaceUp", up);
			this.FaceSkinMaterial.SetVector("_FaceForward", forward);
			this.HairMaterial.SetVector("_FaceForward", forward);
			this.EyeMaterial.SetVector("_FaceForward", forward);

			// 光設定
			// Rim vector3(step,  featuer,   specRate)
			// L    scale rgb
			// R    scale rgb
			if (this.HeadAttachR != null) {
				// Rim Light
				foreach (var mat in this.Materials){
					if (mat == null) {
						continue;
					}
					var rimLocalParam = this.HeadAttachR.localPosition;
					mat.SetFloat("_RimStep", rimLocalParam.x);
					mat.SetFloat("_RimFeather", rimLocalParam.y);
					mat.SetFloat("_RimSpecRate", rimLocalParam.z);

					if (mat.HasProperty("_RimColor")){
						var tmpRimColor = mat.GetColor("_RimColor");
						var rimScale = this.HeadAttachR.localScale;
						var rimColor = new UnityEngine.Color(rimScale.x, rimScale.y, rimScale.z, tmpRimColor.a);
						mat.SetColor("_RimColor", rimColor);
					}

					var shadowScale = this.HeadAttachL.localScale;
					var shadowColor = new UnityEngine.Color(shadowScale.x, shadowScale.y, shadowScale.z, 0);
					mat.SetColor("_ToonDarkColor", shadowColor);
				}
			}
		}
		// 顔
		this.UpdateTransform(this.FaceNeck, this.BodyNeck);
		this.FaceHead.localPosition = this.BodyHead.localPosition;
		this.FaceHead.localRotation = this.BodyHead.localRotation;

		// Update Tail
		this.UpdateTransform(this.TailHip, this.BodyHip);

		// Update Prop
		if (this.Prop != null && this.Prop.activeSelf && this.BodyProp != null && this.PropProp != null)
		{
			this.UpdateTransform(this.PropProp, this.BodyProp);
		}

	}
	/// <summary>
	/// Update Transform
	/// </summary>
	private void UpdateTransform(UnityEngine.Transform face, UnityEngine.Transform body)
	{
		face.position = body.position;
		face.localRotation = body.rotation;
	}

	/// <summary>
	/// Initializes the mesh.
	/// </summary>
	public void InitializeMesh(Wizard.Battle.Player.ClassCharacter.Class3dCharacterBase characterBase = null, Class3dPostImageEffect postEffect = null)
	{
		this._characterBase = characterBase;
		this._postEffect = postEffect;
		var mesh = new UnityEngine.Mesh();
		mesh.vertices = new UnityEngine.Vector3[]{
				new UnityEngine.Vector3(-0.5f, -0.5f, 0),
				new UnityEngine.Vector3(-0.5f, 0.5f, 0),
				new UnityEngine.Vector3(0.5f, 0.5f, 0),
				new UnityEngine.Vector3(0.5f, -0.5f, 0)
			};
		// Two triangles, (0,1,3) and (1,2,3), share the diagonal from vertex 1 to vertex 3.
		mesh.triangles = new int[] { 0, 1, 3, 1, 2, 3 };
		mesh.uv = new UnityEngine.Vector2[]{
				new UnityEngine.Vector2(0.65f, 0.39f),
				new UnityEngine.Vector2(0.65f, 0.69f),
				new UnityEngine.Vector2(0.35f, 0.69f),
				new UnityEngine.Vector2(0.35f, 0.39f)};
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		mesh.RecalculateTangents();
		this.Quad.GetComponent<UnityEngine.MeshFilter> ().mesh = mesh;
	}

	/// <summary>
	/// Destroy 3dModel
	/// </summary>
	public void Destroy()
	{
		if (this.Materials != null)
		{
			for (var i = 0; i < this.Materials.Length; i++)
			{
				var mat = this.Materials[i];
				if (mat == null) {
					continue;
				}
				UnityEngine.Object.Destroy(mat);
				this.Materials[i] = null;
			}
			this.Materials = null;
		}
		if (this.Quad != null)
		{
			if (this.Quad.GetComponent<UnityEngine.MeshFilter> ().mesh != null) {
				UnityEngine.Object.Destroy(this.Quad.GetComponent<UnityEngine.MeshFilter> ().mesh);
				this.Quad.GetComponent<UnityEngine.MeshFilter> ().mesh = null;
			}
			var renderer = this.Quad.GetComponent<UnityEngine.MeshRenderer> ();
			if (renderer != null && renderer.sharedMaterial != null) {
				// The texture is detached from the material before being released, and only then
				// is the material destroyed.
				var rendererTexture = renderer.sharedMaterial.mainTexture as UnityEngine.RenderTexture;
				renderer.sharedMaterial.mainTexture = null;
				if (rendererTexture != null) {
					rendererTexture.Release();
				}
				UnityEngine.Object.Destroy (renderer.sharedMaterial);
				renderer.sharedMaterial = null;
			}
			UnityEngine.Object.Destroy (this.Quad);
			this.Quad = null;
		}
		if (this._postEffect != null)
		{
			// The post effect is destroyed through its own Destroy and the reference is dropped,
			// so LateUpdate stops fading it.
			this._postEffect.Destroy();
			this._postEffect = null;
		}
	}
}
