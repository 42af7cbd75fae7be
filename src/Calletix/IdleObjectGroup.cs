/*
 * Serializable holder for a list of IdleObject references, starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    [System.Serializable]
    public class IdleObjectGroup
    {
        public List<IdleObject> idleObjects = new List<IdleObject>();
    }
}
