/*
 * Spawns floating number popups at this object's position. Each method instantiates a prefab from
 * RM.instance, parents it under Holder.instance and writes the value into its DamageNumber. Damage
 * and money popups differ only in the prefab used.
 */
using DamageNumbersPro;
using UnityEngine;

namespace Calletix
{
    public class DamageNumberHelper : MonoBehaviour
    {
        public void GenerateDamageNumber(float number)
        {
            var position = transform.position;
            // Forcing z to 0 keeps the popup on the 2D plane whatever this object's depth is.
            position.z = 0f;
            var dmgObj = Instantiate(RM.instance.numberHint, position, Quaternion.identity);
            dmgObj.transform.SetParent(Holder.instance.transform);
            var dmg = dmgObj.GetComponent<DamageNumberMesh>() as DamageNumber;
            dmg.number = number;
        }

        public void GenerateMoneyNumber(float number)
        {
            var position = transform.position;
            position.z = 0f;
            var dmgObj = Instantiate(RM.instance.moneyHint, position, Quaternion.identity);
            dmgObj.transform.SetParent(Holder.instance.transform);
            var dmg = dmgObj.GetComponent<DamageNumberMesh>() as DamageNumber;
            dmg.number = number;
        }
    }
}
