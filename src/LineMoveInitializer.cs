/*
 * Sets up a LineMover on the target object, or on this object when none is set, and adds the
 * component if it is absent. It copies the endpoints, speed and loop flag into the mover, places
 * the object at the start fraction and optionally starts it.
 */
using UnityEngine;

public class LineMoveInitializer : MonoBehaviour
{
    [Header("Line 设置")]
    [Tooltip("指定直线运动的起点。")]
    public Transform lineStart; // 起点

    [Tooltip("指定直线运动的终点。")]
    public Transform lineEnd; // 终点

    [Tooltip("沿直线运动的目标物体，如果为空则默认为当前挂载此脚本的GameObject。")]
    public GameObject targetObject;

    [Header("运动参数")]
    [Tooltip("沿直线移动的速度。")]
    public float moveSpeed = 5f;

    [Tooltip("初始在直线上的起始位置(0到1之间，如果使用归一化进度表示）。")]
    [Range(0f, 1f)]
    public float startT = 0f;

    [Tooltip("如果为true，物体会在直线的末尾循环回到开头继续移动。")]
    public bool loop = false;

    [Header("自动启动")]
    [Tooltip("脚本加载时是否自动开始移动。")]
    public bool autoStart = true;

    private  LineMover  lineMover;

    private void Start()
    {
        if (targetObject == null)
            targetObject = this.gameObject;

        lineMover = targetObject.GetComponent<LineMover>();
        if (lineMover == null)
        {
            lineMover = targetObject.AddComponent<LineMover>();
        }

        lineMover.lineStart = lineStart;
        lineMover.lineEnd = lineEnd;
        lineMover.moveSpeed = moveSpeed;
        lineMover.loop = loop;

        // This must follow the endpoint assignment. SetProgress positions the object by
        // interpolating between the endpoints and does nothing while either is null.
        lineMover.SetProgress(startT);

        if (autoStart)
        {
            lineMover.StartMoving();
        }
    }
}
