/*
 * Kills each tween in the list that is non-null and still active. A null list is ignored, and the
 * list itself is left unchanged.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Calletix
{
    public static class TweenUtils
    {
        public static void KillAllTweens(List<Tween> tweens)
        {
            if (tweens == null) return;
            foreach (var tween in tweens)
            {
                if (tween != null && tween.IsActive())
                {
                    tween.Kill();
                }
            }
        }
    }
}
