/*
 * Draws a fading trail behind its object using a LineRenderer added in Start. Each frame, Update
 * pushes the current position into a four-entry history. When the object has moved, it fills the
 * gap between the two previous positions with cubic Bezier points and puts them at the front of
 * posList, each with a lifetime of time seconds. Points whose lifetime has run out are cut from
 * the tail, and DrawLine copies posList into the renderer. ResetPosition clears the trail and
 * fills the history with the current position.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrailRendererCustom : MonoBehaviour
{
    // 残像で使うマテリアル。
    public Material[] materials = new Material[1];

    // 補完する軌跡を表示する時間。
    public float time = 5f;

    // 始点から終点まで補完する基準の太さ。
    public float startWidth = 1f;

    // 終点の太さ。
    public float endWidth = 1f;

    // 始点から終点まで補完する基準の色。
    public Color startColor = Color.white;

    // 終点の色。
    public Color endColor = Color.white;

    private LineRenderer lineObj;
    private IList<Vector3> posList; // 補完した位置。
    private IList<float> timeList; // 各位置が消えるまでの時間。
    private IList<Vector3> posPrevList; // 少し前のGameObjectの位置。
    private float maxDist; // GameObjectが１フレームで動いた最大距離。
    private bool isActive;


    private void Start()
    {
        // LineRenderer のパラメータ
        lineObj = gameObject.AddComponent<LineRenderer>();
        lineObj.startWidth = startWidth;
        lineObj.endWidth = endWidth;
        lineObj.startColor = startColor;
        lineObj.endColor = endColor;
        lineObj.materials = materials;
        lineObj.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lineObj.receiveShadows = false;
        lineObj.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;

        posList = new List<Vector3>();
        timeList = new List<float>();
        // Index 0 is the newest entry and 3 the oldest; Update inserts one entry and removes one,
        // so the count stays at four.
        posPrevList = new List<Vector3> { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
        maxDist = 0;
        isActive = false;
    }

    private void Update()
    {
        // 現在のオブジェクトの位置を記録し、これより少し前のオブジェクトの位置を参照する。
        posPrevList.Insert(0, transform.position);
        posPrevList.RemoveAt(posPrevList.Count - 1);

        // オブジェクトが動いた距離が最大なら、記録する。
        maxDist = Mathf.Max(maxDist, Vector3.Distance(posPrevList[0], posPrevList[1]));

        // 直前の３点が同じ位置だった時、停止中とみなす。
        if (
            (posPrevList[1] == posPrevList[2]) &&
            (posPrevList[2] == posPrevList[3])
        )
        {
            isActive = false;
        }
        // 止まっている状態から動き始めた最初のフレームは、描画しない。
        else if (isActive == false)
        {
            // The first frame of motion after a stop only sets the flag and returns, so that frame
            // skips interpolation, expiry and drawing.
            isActive = true;

            return;
        }


        if (posPrevList[1] != posPrevList[2]) // 連続する２点が、同じ位置でない時、補間して描画する。
        {
            Vector3 pos1; // 点２と３から求めた制御点１。
            Vector3 pos4; // 点０と１から求めた制御点２。
            Vector3[] inter; // ベジェ補間した位置。

            // ベジェ曲線上の位置を求める時、４点を使用します。
            // 制御点の２点は、前後の点の方向から求めます。
            pos1 = (posPrevList[2] - posPrevList[3]) * 0.1f + posPrevList[2];
            // Control points lie 10% beyond each end along the neighbouring segments; for example,
            // point 3 at (0,0,0) and point 2 at (1,0,0) give pos1 = (1.1,0,0).
            pos4 = (posPrevList[1] - posPrevList[0]) * 0.1f + posPrevList[1];

            // 前フレームの位置から現在のフレームの位置まで、ベジェ曲線で補間する。
            // 細かすぎる間隔で更新しないため、最大移動距離に対する移動距離で補間数を調整します。
            int interpolationCount = (int)(Vector3.Distance(posPrevList[1], posPrevList[2]) / maxDist * 50);
            // maxDist already holds this step, recorded a frame earlier as the distance between
            // entries 0 and 1, so the ratio is at most 1 and the count at most 52. A step half the
            // maximum gives 25 + 2 = 27 points.
            inter = MotionUtils.GetBezierCubic(posPrevList[2], pos1, pos4, posPrevList[1], interpolationCount + 2);

            for (int i = 1; i < inter.Length; i++)
            {
                // Inserting at 0 keeps posList newest-first, so startWidth and startColor apply at
                // the object and the end values at the oldest point.
                posList.Insert(0, inter[i]);
                timeList.Insert(0, time);
            }
        }

        // 古い位置を削除する。
        for (int i = 0; i < timeList.Count; i++)
        {
            timeList[i] -= Time.deltaTime;
            if (timeList[i] < 0)
            {
                // Newer points sit nearer the front with more time left, so the first expired
                // entry means every later one is older; everything from there on is removed.
                while (i < timeList.Count)
                {
                    timeList.RemoveAt(i);
                    posList.RemoveAt(i);
                }
                break;
            }
        }

        DrawLine();
    }

    private void DrawLine()
    {
        lineObj.positionCount = posList.Count;
        for (int i = 0; i < posList.Count; i++)
        {
            lineObj.SetPosition(i, posList[i]);
        }
    }

    public void ResetPosition()
    {
        if (posList != null) {
            posList.Clear();
            timeList.Clear();
            DrawLine();
        }
        if (posPrevList != null) {
            for (int i=0; i<posPrevList.Count; ++i) {
                // With every history entry set to one position, the next Update sees a stop, so no
                // segment is drawn from the old place to the new one.
                posPrevList[i] = transform.position;
            }
        }
    }
}
