/*
 * Marks a creature position in the editor. The gizmo color follows the creature type, and unlisted
 * types keep the current gizmo color. Eggs draw a solid sphere of radius 4, effect points a wire
 * sphere of radius 6 and other points a solid sphere of radius 6. A line of 20 units shows the
 * point's up direction.
 */
using UnityEngine;

namespace Calletix
{
  public class UIMateBoxPoint : MonoBehaviour
  {
    [SerializeField]
    private CreatureType type;
    [SerializeField]
    private bool         isEgg;
    [SerializeField]
    private bool         isEffect;

    private void OnDrawGizmos()
    {
      Gizmos.color = this.type switch
      {
        CreatureType.陆行 => Color.cyan, 
        CreatureType.树栖 => Color.green, 
        CreatureType.飞行 => Color.blue, 
        CreatureType.游动 => Color.red, 
        CreatureType.底栖 => Color.yellow, 
        _ => Gizmos.color
      };
      if (this.isEgg)
        Gizmos.DrawSphere(this.transform.position, 4f);
      else if (this.isEffect)
        Gizmos.DrawWireSphere(this.transform.position, 6f);
      else
        Gizmos.DrawSphere(this.transform.position, 6f);
      Gizmos.DrawLine(this.transform.position, this.transform.position + this.transform.up * 20f);
    }
  }
}
