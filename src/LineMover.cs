/*
 * Moves its transform along the straight segment between two Transforms. Update advances a 0–1
 * progress fraction at a constant world speed and converts it to a position by linear
 * interpolation. Movement runs only between StartMoving and StopMoving. At the end the mover
 * either wraps to the start, keeping any overshoot, or stops exactly at the end point.
 */
using UnityEngine;

public class LineMover : MonoBehaviour
{
    [HideInInspector]
    public Transform lineStart; // 起点

    [HideInInspector]
    public Transform lineEnd; // 终点

    [HideInInspector]
    public float  moveSpeed = 5f; // 移动速度

    [HideInInspector]
    public bool loop = false; // 是否循环运动

    private float progress = 0f; // 在直线上的进度（0-1）
    private bool isMoving = false; // 是否正在移动

    /// <summary>
    /// 设置初始在直线上的起始位置（0-1之间）。
    /// </summary>
    public void SetProgress(float startT)
    {
        progress = Mathf.Clamp01(startT);
        UpdatePosition();
    }

    /// <summary>
    /// 开始沿直线移动。
    /// </summary>
    public void StartMoving()
    {
        isMoving = true;
    }

    /// <summary>
    /// 停止移动。
    /// </summary>
    public void StopMoving()
    {
        isMoving = false;
    }

    private void Update()
    {
        if (isMoving && lineStart != null && lineEnd != null)
        {
            // Dividing by the segment length turns units per second into fraction per second. For
            // example, speed 5 on a 10-unit line adds 0.5 per second.
            progress += moveSpeed * Time.deltaTime / Vector3.Distance(lineStart.position, lineEnd.position);

            if (progress >= 1f)
            {
                if (loop)
                {
                    progress -= 1f;
                }
                else
                {
                    progress = 1f;
                    StopMoving();
                }
            }

            UpdatePosition();
        }
    }

    private void UpdatePosition()
    {
        if (lineStart != null && lineEnd != null)
        {
            transform.position = Vector3.Lerp(lineStart.position, lineEnd.position, progress);
        }
    }
}
