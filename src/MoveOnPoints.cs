using UnityEngine;

/// <summary>
/// Carries this object (a camera fly-through) along the points in order, facing the next one; at
/// the last point it hands the view back to the normal camera.
/// </summary>
public class MoveOnPoints : MonoBehaviour
{
    public delegate void NormalEvent();
    public static event NormalEvent NormalChanged = delegate { };

    public Transform[] points;
    public float speed = 5f;

    private int currentPoint;

    void Update()
    {
        Vector3 toPoint = points[currentPoint].position - transform.position;
        float step = speed * Time.deltaTime;
        if (toPoint.magnitude > step)
        {
            transform.LookAt(points[currentPoint]);
            transform.position += toPoint.normalized * step;
            return;
        }
        transform.position = points[currentPoint].position;
        currentPoint++;
        if (currentPoint == points.Length)
        {
            enabled = false;
            NormalChanged();
        }
    }
}
