// Stand-in for MegaShapes' MegaShape (the Unity spline asset), which no registry serves: a closed
// curve through the knots that the track gives it, straight between knots, measured along its
// length. Points are in the shape's local space, as in MegaShapes.
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
	/// <summary>
	/// The knots in local space, in driving order; the curve closes from the last to the first.
	/// </summary>
	public Vector3[] knots = new Vector3[0];

	float[] Distances()
	{
		float[] tDistances = new float[knots.Length + 1];
		for (int i = 0; i < knots.Length; i++)
		{
			tDistances[i + 1] = tDistances[i] + Vector3.Distance(knots[i], knots[(i + 1) % knots.Length]);
		}
		return tDistances;
	}

	public float GetCurveLength(int curve)
	{
		float[] tDistances = Distances();
		return tDistances[knots.Length];
	}

	/// <summary>
	/// The point at that fraction of the length, wrapping round the closed curve.
	/// </summary>
	public Vector3 InterpCurve3D(int curve, float alpha, bool type)
	{
		if (knots.Length == 0) { return Vector3.zero; }
		float[] tDistances = Distances();
		float tLength = tDistances[knots.Length];
		float tAt = Mathf.Repeat(alpha, 1f) * tLength;
		for (int i = 0; i < knots.Length; i++)
		{
			if (tAt <= tDistances[i + 1])
			{
				float tSegment = tDistances[i + 1] - tDistances[i];
				float t = tSegment > 0f ? (tAt - tDistances[i]) / tSegment : 0f;
				return Vector3.Lerp(knots[i], knots[(i + 1) % knots.Length], t);
			}
		}
		return knots[0];
	}

	/// <summary>
	/// The nearest point of the curve to a world point, in world space; writes the knot before it,
	/// the curve's direction there and its fraction of the length.
	/// </summary>
	public Vector3 FindNearestPointWorld(Vector3 p, int iterations, ref int kn, ref Vector3 tangent, ref float alpha)
	{
		if (knots.Length == 0) { return transform.position; }
		Vector3 tLocal = transform.InverseTransformPoint(p);
		float[] tDistances = Distances();
		float tBest = float.MaxValue;
		Vector3 tNearest = knots[0];
		for (int i = 0; i < knots.Length; i++)
		{
			Vector3 tStart = knots[i];
			Vector3 tEnd = knots[(i + 1) % knots.Length];
			Vector3 tSegment = tEnd - tStart;
			float tSquared = tSegment.sqrMagnitude;
			float t = tSquared > 0f ? Mathf.Clamp01(Vector3.Dot(tLocal - tStart, tSegment) / tSquared) : 0f;
			Vector3 tPoint = tStart + tSegment * t;
			float tDistance = (tPoint - tLocal).sqrMagnitude;
			if (tDistance < tBest)
			{
				tBest = tDistance;
				tNearest = tPoint;
				kn = i;
				tangent = tSegment.normalized;
				alpha = Mathf.Repeat((tDistances[i] + Mathf.Sqrt(tSquared) * t) / tDistances[knots.Length], 1f);
			}
		}
		return transform.TransformPoint(tNearest);
	}
}
