using System.Collections.Generic;
using UnityEngine;

public class FollowPath : MonoBehaviour
{
    public Transform[] points;
    public int segmentsForCurve = 10;
    public bool loop;

    /// <summary>
    /// Samples a Catmull-Rom curve (a chain of cubic Bezier pieces) through the control points,
    /// segments samples per piece, so sampled point k*segments is control point k.
    /// </summary>
    public List<Vector3> GetBerzierPoints(int segments)
    {
        List<Vector3> curve = new List<Vector3>();
        int pieces = loop ? points.Length : points.Length - 1;
        for (int i = 0; i < pieces; i++)
        {
            Vector3 p0 = ControlPoint(i - 1);
            Vector3 p1 = ControlPoint(i);
            Vector3 p2 = ControlPoint(i + 1);
            Vector3 p3 = ControlPoint(i + 2);
            for (int j = 0; j < segments; j++)
            {
                float t = (float)j / segments;
                curve.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t)));
            }
        }
        curve.Add(ControlPoint(pieces));
        return curve;
    }

    Vector3 ControlPoint(int index)
    {
        if (loop)
        {
            return points[(index % points.Length + points.Length) % points.Length].position;
        }
        return points[Mathf.Clamp(index, 0, points.Length - 1)].position;
    }
}
