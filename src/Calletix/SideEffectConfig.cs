/*
 * Serializable side-effect settings: a type, a target id, a minimum count of targets, an effect
 * value and an activation flag; the copy constructor duplicates all five.
 */
using System;
using UnityEngine;

namespace Calletix
{
    [Serializable]
    public class SideEffectConfig
    {
        public SideEffectType sideEffectType;
        public int targetID;
        public int minTargetCount;
        public float effectValue;
        public bool isActivated;

        /// <summary>
        /// Leaves every field at its default of zero or false.
        /// </summary>
        public SideEffectConfig() { }

        public SideEffectConfig(SideEffectConfig config)
        {
            // A null source logs an error, and the new instance keeps its default values instead
            // of throwing.
            if (config == null)
            {
                Debug.LogError("[Calletix] SideEffectConfig copy constructor received null config.");
                return;
            }

            sideEffectType = config.sideEffectType;
            targetID = config.targetID;
            minTargetCount = config.minTargetCount;
            effectValue = config.effectValue;
            isActivated = config.isActivated;
        }
    }
}
