/*
 * Bends a label's characters along an AnimationCurve. Init spreads the characters evenly over
 * curve time 0 to 1. GetTargetCharacterHeight turns a character index into a vertical offset.
 * SetTargetCharacterRotation turns an index into the four corners of that character's quad, turned
 * to match the curve's local slope. Both read the step that Init stores, so Init has to run first.
 */
using UnityEngine;

public class UICurveLabel : MonoBehaviour {

	[SerializeField] int _magnificationHeight = 0;
	[SerializeField] AnimationCurve _animationCurve = null;

	const float HALF_CHARACTER = 0.5f;
	/// <summary>
	/// Curve-time step between neighbouring characters. For a five-character text it is 1/4 = 0.25,
	/// so index 4 lands on time 1.0.
	/// </summary>
	float _timeIntervalCharacter = 0.0f;
	public void Init(string text)
	{
		// With zero or one character the step is 0, which avoids dividing by zero and evaluates
		// every index at time 0.
		if (text.Length <= 1)
		{
			_timeIntervalCharacter = 0.0f;
		}
		else
		{
			_timeIntervalCharacter = 1.0f / (text.Length - 1);
		}
	}

	public float GetTargetCharacterHeight(int inIndex)
	{
		float time = inIndex * _timeIntervalCharacter;
		// The curve value is scaled by the negated magnification: a curve value of 0.5 with a
		// magnification of 10 gives -5.
		return _animationCurve.Evaluate(time) * -_magnificationHeight;
    }
    private float GetTargetCharacterAnimationCurveValue(float inTime)
    {
        return _animationCurve.Evaluate(inTime * _timeIntervalCharacter);
    }
    public Vector2[] SetTargetCharacterRotation(int inIndex, ref float v0x, ref float v0y, ref float v1x, ref float v1y)
    {
        // 前後の位置を比較し、角度を割り出す
        Vector2 startPos;
        Vector2 endPos;
        // The two points are half a character apart. Index 0 looks forward from time 0 to 0.125
        // (step 0.25), while index 2 looks back from 0.375 to 0.5.
        if(inIndex == 0)
        {
            startPos.x = 0f;
            startPos.y = GetTargetCharacterAnimationCurveValue(0f);

            endPos.x = (inIndex + HALF_CHARACTER) * _timeIntervalCharacter;
            endPos.y = GetTargetCharacterAnimationCurveValue(inIndex + HALF_CHARACTER);
        }
        else
        {
            startPos.x = (inIndex - HALF_CHARACTER) * _timeIntervalCharacter;
            startPos.y = GetTargetCharacterAnimationCurveValue(inIndex - HALF_CHARACTER);

            endPos.x = inIndex * _timeIntervalCharacter;
            endPos.y = GetTargetCharacterAnimationCurveValue(inIndex);
        }

        // 前の文字と現在の文字の角度を算出
        Vector2 distance = endPos - startPos;
        // The angle uses raw curve values, not magnified ones. With a step of 0 both points
        // coincide and Atan2(0, 0) is 0, so the corners come back unrotated.
        float angle = Mathf.Atan2(distance.y, distance.x);

        float sinValue = Mathf.Sin(angle);
        float cosValue = Mathf.Cos(angle);

        // 文字オブジェクトの中心位置
        Vector2 objectCenter = new Vector2((v1x + v0x) / 2.0f, (v1y + v0y) / 2.0f);

        // 文字の四隅の座標
        Vector2[] anchorsPos = new Vector2[4];
        // Corners go (v0x,v0y), (v0x,v1y), (v1x,v1y), (v1x,v0y). The ref arguments are only read.
        anchorsPos[0].x = v0x;
        anchorsPos[0].y = v0y;
        anchorsPos[1].x = v0x;
        anchorsPos[1].y = v1y;
        anchorsPos[2].x = v1x;
        anchorsPos[2].y = v1y;
        anchorsPos[3].x = v1x;
        anchorsPos[3].y = v0y;

        // カーブに沿うように、文字オブジェクトを回転させる
        float localPosX;
        float localPosY;
        for (int i = 0; i < 4; i++)
        {
            localPosX = anchorsPos[i].x - objectCenter.x;
            localPosY = anchorsPos[i].y - objectCenter.y;

            anchorsPos[i].x = cosValue * localPosX - sinValue * localPosY;
            anchorsPos[i].y = sinValue * localPosX + cosValue * localPosY;

            anchorsPos[i].x = anchorsPos[i].x + objectCenter.x;
            anchorsPos[i].y = anchorsPos[i].y + objectCenter.y;
        }

        Vector2[] temp = new Vector2[4];

        // For each quarter turn at or beyond 90 degrees, the rotated corners are shifted
        // cyclically by one array slot.
        if(angle < 1.570796327f)//1.5708
        {
            return anchorsPos;
        }
        else if(1.570796327f <= angle && angle < 3.141592654f)//1.5708～3.1416
        {
            // 90～180° カーブにそって文字を右回りに設定（配列の並びをを１つ前にずらす）
            temp[0] = anchorsPos[3];
            temp[1] = anchorsPos[0];
            temp[2] = anchorsPos[1];
            temp[3] = anchorsPos[2];
        }
        else if(3.141592654f <= angle && angle < 4.712388981f)//3.1416～4.7124
        {
           // 180～270° カーブにそって文字を右回りに設定（配列の並びを２つ前にずらす）
            temp[0] = anchorsPos[2];
            temp[1] = anchorsPos[3];
            temp[2] = anchorsPos[0];
            temp[3] = anchorsPos[1];
        }
        else
        {
           // 270～360° カーブにそって文字を右回りに設定（配列の並びを３つ前にずらす）
            temp[0] = anchorsPos[1];
            temp[1] = anchorsPos[2];
            temp[2] = anchorsPos[3];
            temp[3] = anchorsPos[0];
        }

        for (int i = 0; i < 4; i++)
        {
            anchorsPos[i] = temp[i];
        }

        return anchorsPos;
    }
}
