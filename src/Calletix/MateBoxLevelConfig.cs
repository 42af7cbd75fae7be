/*
 * One purchasable level of a breeding box: its price and the multipliers applied once it is
 * bought.
 */
using System;

namespace Calletix
{
    [Serializable]
    public class MateBoxLevelConfig
    {
        public long price;
        public float mateSpeedMultiplier;
        public float eggSpeedMultiplier;
    }
}
