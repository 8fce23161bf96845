/*
 * Drives three oscillating directions for a light shader and publishes them as six global floats.
 * Awake reads each wave's angle, speed and amplitude from the assigned material. Start turns each
 * angle into a (sin, cos) unit vector. Each Update scales every vector by cos(time × speed) ×
 * amplitude and adds a shared small jitter. The material values are read only once, so later edits
 * to the material are not picked up.
 */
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

	/// <summary>
	/// This relies on Awake having already cached the angles.
	/// </summary>
	private void Start()
	{
		// Angles are in radians, as with Mathf.Sin: an angle of 0 gives (0,1), and π/2 gives
		// (1,0).
		m_Direction1 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction1), Mathf.Cos(m_ShaderProperty_Direction1));
		m_Direction2 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction2), Mathf.Cos(m_ShaderProperty_Direction2));
		m_Direction3 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction3), Mathf.Cos(m_ShaderProperty_Direction3));
	}

	private void Update()
	{
		// The jitter is a slow sine times a fast sine times 0.001, so its size never exceeds
		// 0.001. The same value is added to all six factors.
		float jitter = Mathf.Sin(Time.timeSinceLevelLoad * 0.5f) * Mathf.Sin(Time.timeSinceLevelLoad * 5f) * 0.001f;
		float wave1 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed1);
		float wave2 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed2);
		float wave3 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed3);
		// Factors 1–2 are the x and y of wave 1, 3–4 of wave 2 and 5–6 of wave 3. Example: with
		// angle 0, amplitude 0.5 and the cosine at 1, factor1 is the jitter and factor2 is 0.5
		// plus the jitter.
		float factor1 = m_Direction1.x * wave1 * m_ShaderProperty_Amplitude1 + jitter;
		float factor2 = m_Direction1.y * wave1 * m_ShaderProperty_Amplitude1 + jitter;
		float factor3 = m_Direction2.x * wave2 * m_ShaderProperty_Amplitude2 + jitter;
		float factor4 = m_Direction2.y * wave2 * m_ShaderProperty_Amplitude2 + jitter;
		float factor5 = m_Direction3.x * wave3 * m_ShaderProperty_Amplitude3 + jitter;
		float factor6 = m_Direction3.y * wave3 * m_ShaderProperty_Amplitude3 + jitter;
		Shader.SetGlobalFloat("_LightMulti_Factor1", factor1);
		Shader.SetGlobalFloat("_LightMulti_Factor2", factor2);
		Shader.SetGlobalFloat("_LightMulti_Factor3", factor3);
		Shader.SetGlobalFloat("_LightMulti_Factor4", factor4);
		Shader.SetGlobalFloat("_LightMulti_Factor5", factor5);
		Shader.SetGlobalFloat("_LightMulti_Factor6", factor6);
	}
}
