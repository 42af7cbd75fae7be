/*
 * Holds the first, second, egg and effect point lists for one box style. UIMateBoxUnit indexes
 * each list by the creature type's integer value minus one.
 */
using System.Collections.Generic;
using ModelShark;
using UnityEngine;

namespace Calletix
{
  public class UIMateBoxPointGroup : MonoBehaviour
  {
    public List<UIMateBoxPoint> firstIdlePoints;

    public List<UIMateBoxPoint> secondIdlePoints;

    public List<UIMateBoxPoint> eggIdlePoints;

    public List<UIMateBoxPoint> effectIdlePoints;
  }
}
