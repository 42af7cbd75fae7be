// Stand-in for Simple Waypoint System (SWS.splineMove): moves its object along a PathManager's curved path at a speed, with waypoint events, ping-pong, pause and speed changes.
using System;
using DG.Tweening;
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        /// <summary>
        /// The Simple Waypoint System enum also has other modes, such as loop and random; this stub
        /// has only these two, and at the path's end anything but pingPong stops the movement.
        /// </summary>
        public enum LoopType { none, pingPong }

        public PathManager pathContainer;
        public int startPoint;
        public float speed = 5f;
        public bool moveToPath;
        public LoopType loopType = LoopType.none;
        /// <summary>Turns the object along the path, side-view style: yaw 180° when heading left, tilt about z with the slope.</summary>
        public bool orientToPath = true;

        /// <summary>The running movement: null until StartMove and after Stop; its timeScale scales the speed.</summary>
        [NonSerialized] public Tween tween;

        [field: NonSerialized] public event Action movementStartEvent;
        [field: NonSerialized] public event Action<int> movementChangeEvent;
        [field: NonSerialized] public event Action movementEndEvent;

        const int Samples = 10;
        Vector3[] pts, seg = new Vector3[Samples + 1];
        readonly float[] cum = new float[Samples + 1];
        int cur, next, dir = 1, run;
        float segDist, originSpeed, pauseTimer;
        bool movingToPath;

        public void StartMove()
        {
            if (pathContainer == null) { Debug.LogWarning(name + " has no path! Please set Path Container."); return; }
            var points = pathContainer.Points();
            if (points.Length == 0) { Debug.LogWarning(pathContainer.name + " has no waypoints."); return; }
            Stop();
            pts = points;
            originSpeed = speed;
            // The tween is only a handle for pause, timeScale and the active state, and Update
            // moves the object itself; Simple Waypoint System instead builds a DOTween path tween
            // on the transform.
            tween = new Tweener();
            tween.SetTarget(this);
            dir = 1;
            cur = Mathf.Clamp(startPoint, 0, pts.Length - 1);
            movingToPath = moveToPath && (transform.position - pts[cur]).sqrMagnitude > 1e-8f;
            if (!movingToPath) { transform.position = pts[cur]; BeginPath(); }
        }

        public void Stop()
        {
            run++;
            tween?.Kill();
            tween = null;
            movingToPath = false;
            pauseTimer = 0f;
        }

        /// <summary>Holds the object where it is; after seconds (if above 0) it resumes by itself.</summary>
        public void Pause(float seconds = 0f)
        {
            if (!IsMoving()) return;
            tween.paused = true;
            pauseTimer = seconds;
        }

        public void Resume()
        {
            if (tween == null) return;
            tween.paused = false;
            pauseTimer = 0f;
        }

        public void Reverse()
        {
            if (!IsMoving()) return;
            dir = -dir;
            if (movingToPath) return;
            if (next < 0 || next >= pts.Length) { next = cur + dir; if (next >= 0 && next < pts.Length) Segment(cur, next); return; }
            // Same curve, walked back from where the object is now.
            Array.Reverse(seg);
            Measure();
            segDist = cum[Samples] - segDist;
            int c = cur; cur = next; next = c;
        }

        /// <summary>Jumps to the waypoint and carries on from there in the current direction.</summary>
        public void GoToWaypoint(int index)
        {
            if (!IsMoving() || pts == null) return;
            movingToPath = false;
            cur = Mathf.Clamp(index, 0, pts.Length - 1);
            transform.position = pts[cur];
            int r = run;
            movementChangeEvent?.Invoke(cur);
            if (r == run) NextSegment();
        }

        public void ResetToStart()
        {
            Stop();
            cur = 0;
            if (pathContainer == null) return;
            var points = pathContainer.Points();
            if (points.Length > 0) transform.position = points[Mathf.Clamp(startPoint, 0, points.Length - 1)];
        }

        /// <summary>Sets a new speed for the running movement, as a time scale relative to the speed it started with.</summary>
        public void ChangeSpeed(float value)
        {
            speed = value;
            if (tween != null) tween.timeScale = originSpeed > 0f ? value / originSpeed : value;
        }

        public void SetPath(PathManager newPath)
        {
            Stop();
            pathContainer = newPath;
            StartMove();
        }

        public bool IsMoving() => tween != null && tween.IsActive();
        public bool IsPaused() => IsMoving() && tween.paused;
        public bool IsMovingToPath() => IsMoving() && movingToPath;

        void BeginPath()
        {
            int r = run;
            movementStartEvent?.Invoke();
            if (r != run) return;
            movementChangeEvent?.Invoke(cur);
            if (r != run) return;
            NextSegment();
        }

        // Sets up the way to the next waypoint, or handles the end of the path.
        void NextSegment()
        {
            next = cur + dir;
            if (next >= 0 && next < pts.Length) { Segment(cur, next); return; }
            int r = run;
            movementEndEvent?.Invoke();
            if (r != run || !IsMoving()) return;
            if (pts.Length < 2) { tween.Kill(); return; } // a one-point path has nowhere to go
            if (loopType == LoopType.pingPong)
            {
                dir = -dir;
                Segment(cur, next = cur + dir);
            }
            else
            {
                tween.Kill();
            }
        }

        void Segment(int a, int b)
        {
            int d = b - a;
            Vector3 p0 = In(a - d) ? pts[a - d] : pts[a], p1 = pts[a], p2 = pts[b], p3 = In(b + d) ? pts[b + d] : pts[b];
            for (int i = 0; i <= Samples; i++) seg[i] = CatmullRom(p0, p1, p2, p3, i / (float)Samples);
            Measure();
            segDist = 0f;
        }

        bool In(int i) => i >= 0 && i < pts.Length;

        void Measure()
        {
            cum[0] = 0f;
            for (int i = 1; i <= Samples; i++) cum[i] = cum[i - 1] + Vector3.Distance(seg[i - 1], seg[i]);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        private void Update()
        {
            if (!IsMoving()) return;
            if (tween.paused)
            {
                if (pauseTimer > 0f && (pauseTimer -= Time.deltaTime) <= 0f) Resume();
                return;
            }
            float left = originSpeed * tween.timeScale * Time.deltaTime;
            int r = run, guard = pts.Length * 2 + 4;
            Vector3 before = transform.position;
            while (left > 0f && r == run && IsMoving() && !tween.paused && guard-- > 0)
            {
                if (movingToPath)
                {
                    Vector3 to = pts[cur], pos = transform.position;
                    float dist = Vector3.Distance(pos, to);
                    if (dist > left) { transform.position = pos + (to - pos) * (left / dist); left = 0f; break; }
                    left -= dist;
                    transform.position = to;
                    movingToPath = false;
                    BeginPath();
                    continue;
                }
                float len = cum[Samples];
                if (segDist + left < len) { segDist += left; left = 0f; transform.position = At(segDist); break; }
                left -= len - segDist;
                cur = next;
                transform.position = pts[cur];
                movementChangeEvent?.Invoke(cur);
                if (r == run) NextSegment();
            }
            if (orientToPath && r == run) Face(transform.position - before);
        }

        Vector3 At(float d)
        {
            int i = 1;
            while (i < Samples && cum[i] < d) i++;
            float span = cum[i] - cum[i - 1];
            return span > 0f ? Vector3.Lerp(seg[i - 1], seg[i], (d - cum[i - 1]) / span) : seg[i];
        }

        void Face(Vector3 delta)
        {
            if (delta.sqrMagnitude < 1e-10f) return;
            float yaw = delta.x < 0f ? 180f : 0f;
            float tilt = Mathf.Atan2(delta.y, Mathf.Abs(delta.x)) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, yaw, tilt);
        }
    }
}
