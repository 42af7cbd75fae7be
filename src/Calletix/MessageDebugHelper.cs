/*
 * Logs a line each time an "OnMateBoxIdleChanged" message is dispatched, while this object exists.
 */
using UnityEngine;
using com.ootii.Messages;

namespace Calletix
{
    public class MessageDebugHelper : MonoBehaviour
    {
        private void Awake()
        {
            // The listener is added on Awake and removed on destroy.
            MessageDispatcher.AddListener("OnMateBoxIdleChanged", OnMateBoxIdleChanged, true);
        }

        private void OnDestroy()
        {
            // Uses the same arguments as in Awake so the dispatcher drops this handler once the
            // object is gone.
            MessageDispatcher.RemoveListener("OnMateBoxIdleChanged", OnMateBoxIdleChanged, true);
        }

        private void OnMateBoxIdleChanged(IMessage message)
        {
            Debug.Log("MateBoxIdleChanged");
        }
    }
}
