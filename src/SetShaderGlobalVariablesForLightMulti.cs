using UnityEngine;

public class SetShaderGlobalVariablesForLightMulti : MonoBehaviour
{
	[SerializeField]
	private Material MaterialLightMulti;

	private Vector2 m_Direction1;

	private Vector2 m_Direction2;

	private Vector2 m_Direction3;

	private float m_ShaderProperty_Direction1;

	private float m_ShaderProperty_Direction2;

	private float m_ShaderProperty_Direction3;

	private float m_ShaderProperty_Speed1;

	private float m_ShaderProperty_Speed2;

	private float m_ShaderProperty_Speed3;

	private float m_ShaderProperty_Amplitude1;

	private float m_ShaderProperty_Amplitude2;

	private float m_ShaderProperty_Amplitude3;

	/// <summary>
	/// Wave settings are read from the material once. Later edits to the material are not picked
	/// up.
	/// </summary>
	private void Awake()
	{
		m_ShaderProperty_Direction1 = MaterialLightMulti.GetFloat("_Direction1");
		m_ShaderProperty_Direction2 = MaterialLightMulti.GetFloat("_Direction2");
		m_ShaderProperty_Direction3 = MaterialLightMulti.GetFloat("_Direction3");
		m_ShaderProperty_Speed1 = MaterialLightMulti.GetFloat("_Speed1");
		m_ShaderProperty_Speed2 = MaterialLightMulti.GetFloat("_Speed2");
		m_ShaderProperty_Speed3 = MaterialLightMulti.GetFloat("_Speed3");
		m_ShaderProperty_Amplitude1 = MaterialLightMulti.GetFloat("_Amplitude1");
		m_ShaderProperty_Amplitude2 = MaterialLightMulti.GetFloat("_Amplitude2");
		m_ShaderProperty_Amplitude3 = MaterialLightMulti.GetFloat("_Amplitude3");
	}

	private void Start()
	{
		// Each direction is an angle in radians turned into the unit vector (sin, cos). An angle
		// of 0 gives (0,1).
		m_Direction1 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction1), Mathf.Cos(m_ShaderProperty_Direction1));
		m_Direction2 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction2), Mathf.Cos(m_ShaderProperty_Direction2));
		m_Direction3 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction3), Mathf.Cos(m_ShaderProperty_Direction3));
	}

	private void Update()
	{
		// A small shared jitter, never beyond ±0.001, is added to all six factors.
		float num = Mathf.Sin(Time.timeSinceLevelLoad * 0.5f) * Mathf.Sin(Time.timeSinceLevelLoad * 5f) * 0.001f;
		float num2 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed1);
		float num3 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed2);
		float num4 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed3);
		// Factors 1–2, 3–4 and 5–6 are the x and y of waves 1, 2 and 3. Each is scaled by
		// cos(time*speed)*amplitude.
		float value = m_Direction1.x * num2 * m_ShaderProperty_Amplitude1 + num;
		float value2 = m_Direction1.y * num2 * m_ShaderProperty_Amplitude1 + num;
		float value3 = m_Direction2.x * num3 * m_ShaderProperty_Amplitude2 + num;
		float value4 = m_Direction2.y * num3 * m_ShaderProperty_Amplitude2 + num;
		float value5 = m_Direction3.x * num4 * m_ShaderProperty_Amplitude3 + num;
		float value6 = m_Direction3.y * num4 * m_ShaderProperty_Amplitude3 + num;
		Shader.SetGlobalFloat("_LightMulti_Factor1", value);
		Shader.SetGlobalFloat("_LightMulti_Factor2", value2);
		Shader.SetGlobalFloat("_LightMulti_Factor3", value3);
		Shader.SetGlobalFloat("_LightMulti_Factor4", value4);
		Shader.SetGlobalFloat("_LightMulti_Factor5", value5);
		Shader.SetGlobalFloat("_LightMulti_Factor6", value6);
	}
}
