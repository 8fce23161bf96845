/*
 * Each frame, publishes cos(2t) as the global _CosTime2, and the same wave mapped from [-1,1] onto
 * [MinCos,MaxCos] as _CosTime2Ranged.
 */
using UnityEngine;

public class SetShaderGlobalVariables : MonoBehaviour
{
	private float CosTime2;

	public float MinCos = -1f;

	public float MaxCos = 1f;

	private void Update()
	{
		CosTime2 = Mathf.Cos(Time.timeSinceLevelLoad * 2f);
		Shader.SetGlobalFloat("_CosTime2", CosTime2);
		// With MinCos 0 and MaxCos 1, halfRange and center are both 0.5, so the wave spans 0 to 1.
		float halfRange = (MaxCos - MinCos) * 0.5f;
		float center = MinCos + halfRange;
		Shader.SetGlobalFloat("_CosTime2Ranged", CosTime2 * halfRange + center);
	}
}
