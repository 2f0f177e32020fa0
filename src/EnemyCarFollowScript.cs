/*
 * Moves a 2D rigidbody through a list of points, taken either from a path controller's Bezier
 * sampling or from the inspector. A 0-to-1 factor interpolates from the last reached point to the
 * current target, and the body eases its rotation toward that target. It stops after the final
 * point.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EnemyCarFollowScript : MonoBehaviour
{
    public FollowPath pathController;
    public float speed = 5.0f;

    public int currentNode = 0;

    public List<Vector3> PointList = new List<Vector3>();

    public bool running = true;

    private Vector3 lastStartPoint;
    private float currentDistance = 1;
    private float time = 0;

    public Rigidbody2D rb;
    private float rotationSpeed = 25f;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        if (pathController != null)
        {
            PointList = pathController.GetBerzierPoints(pathController.segmentsForCurve);
        }
        lastStartPoint = this.transform.position;
        // Needs at least one point, because the first segment runs from the spawn position to
        // PointList[0].
        currentDistance = Vector3.Distance(lastStartPoint, PointList[0]);
    }

    void FixedUpdate()
    {
        if (!running)
        {
            return;
        }
        // Dividing by the segment length keeps world speed constant: with speed 5, a segment
        // length of 10 and a fixed step of 0.02, each step adds 0.01, so the segment takes 100
        // steps.
        time = Mathf.Clamp01(Time.deltaTime * speed / currentDistance + time);

        if (time == 1)
        {
            time = 0;
            lastStartPoint = PointList[currentNode];
            Vector3 _pos = PointList[currentNode];
            rb.MovePosition(new Vector2(_pos.x, _pos.y));
            currentNode++;
            // Past the last node, the body rests on that node and every later step returns early.
            if (currentNode > PointList.Count - 1)
            {
                running = false;
                return;
            }
            currentDistance = Vector3.Distance(lastStartPoint, PointList[currentNode]);
        }

        Vector3 lookPos =  PointList[currentNode] - this.transform.position;
        Vector3 relativePos2 = lookPos.normalized;

        // Vector2.Angle is unsigned, so it is negated when the target lies to the right, which
        // turns the body clockwise.
        float rot_z = Vector2.Angle(relativePos2, Vector2.up);
        if (this.transform.position.x < PointList[currentNode].x)
        {
            rot_z *= -1;
        }

        rb.MoveRotation(Mathf.LerpAngle(rb.rotation, rot_z, Time.deltaTime * rotationSpeed));
        rb.MovePosition(Vector2.Lerp(new Vector2(lastStartPoint.x, lastStartPoint.y), new Vector2(PointList[currentNode].x, PointList[currentNode].y), time));
    }
}
