/*
 * Declares a component with no fields or behaviour.
 */
using UnityEngine;

namespace Calletix
{
    public class UIShopSkin : MonoBehaviour
    {
    }
}
