using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// Marker on the first child of a placed landscape: UIPositionTools puts its toolbar at this
    /// child's position instead of the landscape's origin.
    /// </summary>
    public class UIPositionAnchorHelper : MonoBehaviour
    {
    }
}
