/*
 * A serializable pair that links an IdleObject to a float exp value.
 */
using System;

namespace Calletix
{
    [Serializable]
    public class NextStage
    {
        public IdleObject nextStage;
        public float exp;

        public NextStage(IdleObject nextStage, float exp)
        {
            this.nextStage = nextStage;
            this.exp = exp;
        }
    }
}
