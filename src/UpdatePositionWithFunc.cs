/*
 * Each frame sets its object's world position and Euler rotation from the assigned delegates,
 * skipping whichever is null.
 */
using System;
using UnityEngine;

public class UpdatePositionWithFunc : MonoBehaviour
{
    public Func<Vector3> GetPosition;
    public Func<Vector3> GetRotation;
    private void Update()
    {
        if (GetPosition != null)
        {
            transform.position = GetPosition();
        }
        if (GetRotation != null)
        {
            transform.eulerAngles = GetRotation();
        }
    }
}
