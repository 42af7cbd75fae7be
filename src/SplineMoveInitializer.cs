/*
 * Sets up a SplineMover on the target object, or on this object when none is set, and adds the
 * component if it is missing. It copies the root, speed and loop settings, places the object at
 * the start fraction and optionally starts it.
 */
using UnityEngine;

public class SplineMoveInitializer : MonoBehaviour
{
    [Header("Spline 设置")]
    [Tooltip("指定要沿其运动的样条曲线对象（可为自定义的Spline类或第三方组件）。")]
    public Transform splineRoot;

    [Tooltip("沿Spline运动的目标物体，如果为空则默认为当前挂载此脚本的GameObject。")]
    public GameObject targetObject;

    [Header("运动参数")]
    [Tooltip("沿Spline移动的速度。")]
    public float moveSpeed = 5f;

    [Tooltip("初始在Spline上的起始位置(0到1之间，如果使用归一化进度表示）。")]
    [Range(0f, 1f)]
    public float startT = 0f;

    [Tooltip("如果为true，物体会在Spline的末尾循环回到开头继续移动。")]
    public bool loop = false;

    [Header("自动启动")]
    [Tooltip("脚本加载时是否自动开始移动。")]
    public bool autoStart = true;

    private SplineMover splineMover;

    private void Start()
    {
        if (targetObject == null)
            targetObject = this.gameObject;

        splineMover = targetObject.GetComponent<SplineMover>();
        if (splineMover == null)
        {
            splineMover = targetObject.AddComponent<SplineMover>();
        }

        splineMover.splineRoot = splineRoot;
        splineMover.moveSpeed = moveSpeed;
        splineMover.loop = loop;

        // This runs after splineRoot is assigned so the initial position uses the root's children.
        // With no root, or fewer than two children, the object stays where it is.
        splineMover.SetProgress(startT);

        if (autoStart)
        {
            splineMover.StartMoving();
        }
    }
}
