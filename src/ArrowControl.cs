/*
 * Draws an animated dotted arrow from one object to another. Start turns ArrowEfc into DivideCnt
 * markers, ShowArrow sets both ends and turns the arrow on, and HideArrow turns it and its markers
 * off. While it is on, each Update builds a curve through a lifted control point and slides every
 * marker along one curve segment, so the dots appear to flow toward the head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class ArrowControl : MonoBehaviour
{
	[SerializeField]
	private int DivideCnt = 10;

	[SerializeField]
	private GameObject ArrowHead;

	[SerializeField]
	private GameObject ArrowEfc;

	[SerializeField]
	private bool isEvo;

	private IList<GameObject> ArrowEfcList;

	private GameObject FromObj;

	private GameObject ToObj;

	private bool isOn;

	private bool _isTargettingEnemy;

	private float ChangeTime;

	private IList<int> ArrowTarList;

	private void Start()
	{
		ArrowEfcList = new List<GameObject>();
		ArrowEfcList.Add(ArrowEfc);
		// The loop starts at 1 because the serialized ArrowEfc is itself marker 0.
		for (int i = 1; i < DivideCnt; i++)
		{
			GameObject arrowEfcClone = UnityEngine.Object.Instantiate(ArrowEfc);
			if (!(null == arrowEfcClone))
			{
				arrowEfcClone.transform.parent = base.transform;
				ArrowEfcList.Add(arrowEfcClone);
			}
		}
		ArrowTarList = new List<int>();
		// Marker i heads toward the curve point ArrowTarList[i]; the list starts as 0 to
		// DivideCnt-1.
		for (int j = 0; j < DivideCnt; j++)
		{
			ArrowTarList.Add(j);
		}
		HideArrow();
	}

	private void Update()
	{
		if (isOn)
		{
			SetArrowLine();
		}
	}

	public void ShowArrow(GameObject fromObj, GameObject toObj, bool isTargettingEnemy)
	{
		FromObj = fromObj;
		ToObj = toObj;
		_isTargettingEnemy = isTargettingEnemy;
		isOn = true;
		base.gameObject.SetActive(true);
	}

	public void HideArrow()
	{
		isOn = false;
		for (int i = 0; i < DivideCnt; i++)
		{
			ArrowEfcList[i].SetActive(false);
		}
		base.gameObject.SetActive(false);
	}

	private void SetArrowLine()
	{
		if (isEvo)
		{
			ChangeTime -= Time.deltaTime * 5f;
		}
		else
		{
			ChangeTime -= Time.deltaTime;
		}
		// Each time ChangeTime runs out (after 1 second, or 0.2 seconds with isEvo), the first
		// target moves to the end. With DivideCnt 10, the list 0..9 becomes 1..9,0, so every
		// marker steps forward one segment. ChangeTime starts at 0, so the first frame rotates at
		// once.
		if (ChangeTime <= 0f)
		{
			ChangeTime = 1f;
			ArrowTarList.Add(ArrowTarList[0]);
			ArrowTarList.RemoveAt(0);
		}
		ArrowHead.transform.position = ToObj.transform.position;
		Vector3 fromPosition = FromObj.transform.position;
		Vector3 toPosition = ToObj.transform.position;
		// The control point starts at the source when targeting an enemy and at the target
		// otherwise. It is then pushed back along z by the end-to-end distance, and raised by half
		// that distance, since down times -0.5 points up.
		Vector3 controlPoint = (!_isTargettingEnemy) ? toPosition : fromPosition;
		controlPoint += Vector3.back * Vector3.Distance(fromPosition, toPosition);
		controlPoint += Vector3.down * Vector3.Distance(fromPosition, toPosition) * -0.5f;
		Vector3[] curvePoints = new Vector3[DivideCnt];
		curvePoints = MotionUtils.GetBezierQuad(fromPosition, controlPoint, toPosition, DivideCnt);
		for (int i = 0; i < curvePoints.Length; i++)
		{
			// t goes from 0 to 1 as ChangeTime drains, moving the marker from point k-1 toward
			// point k. A marker whose target is 0 has no previous point, so it is hidden at the
			// start.
			float t = 1f - ChangeTime;
			if (ArrowTarList[i] != 0)
			{
				ArrowEfcList[i].SetActive(true);
				ArrowEfcList[i].transform.position = (curvePoints[ArrowTarList[i]] - curvePoints[ArrowTarList[i] - 1]) * t + curvePoints[ArrowTarList[i] - 1];
			}
			else
			{
				ArrowEfcList[i].SetActive(false);
				ArrowEfcList[i].transform.position = curvePoints[0];
			}
		}
	}
}
