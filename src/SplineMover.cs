/*
 * Moves its transform along a path defined by splineRoot's children. GetPointOnSpline interpolates
 * only from the first child to the last. While moving, Update advances a 0–1 parameter. Past the
 * end it wraps when looping; otherwise it clamps to the end, stops and raises OnReachedEnd.
 */
using UnityEngine;

public class SplineMover : MonoBehaviour
{
    public Transform splineRoot; // Spline对象或其components
    public float moveSpeed = 5f;
    public bool loop = false;
    public System.Action OnReachedEnd;

    private float currentT = 0f;
    private bool isMoving = false;

    private void Update()
    {
        if (isMoving && splineRoot != null)
        {
            // GetSplineLength returns 1, so moveSpeed acts as fraction of the path per second. For
            // example, speed 5 crosses the path in 0.2 seconds.
            currentT += moveSpeed * Time.deltaTime / GetSplineLength();
            // A strict comparison means landing exactly on 1 does not end the run. The end is
            // handled on the next frame that overshoots.
            if (currentT > 1f)
            {
                if (loop)
                {
                    currentT -= 1f;
                }
                else
                {
                    currentT = 1f;
                    isMoving = false;
                    OnReachedEnd?.Invoke();
                }
            }
            Vector3 position = GetPointOnSpline(currentT);
            transform.position = position;
        }
    }

    public void StartMoving()
    {
        isMoving = true;
    }

    public void StopMoving()
    {
        isMoving = false;
    }

    public void SetProgress(float t)
    {
        currentT = Mathf.Clamp01(t);
        transform.position = GetPointOnSpline(currentT);
    }

    public void ResetMover()
    {
        currentT = 0f;
        isMoving = false;
        transform.position = GetPointOnSpline(currentT);
    }

    public void SetMoveSpeed(float speed)
    {
        // Negative speeds are clamped to 0, which halts progress without stopping the mover.
        moveSpeed = Mathf.Max(0, speed);
    }

    private float GetSplineLength()
    {
        return 1f;
    }

    private Vector3 GetPointOnSpline(float t)
    {
        // 根据Spline参数计算在当前进度下的位置
        if (splineRoot == null)
            return transform.position;

        if (splineRoot.childCount < 2)
            return transform.position;

        Transform start = splineRoot.GetChild(0);
        Transform end = splineRoot.GetChild(splineRoot.childCount - 1);
        return Vector3.Lerp(start.position, end.position, t);
    }
}
