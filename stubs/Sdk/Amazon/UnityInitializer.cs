// Stand-in for the Unity build of the AWS SDK's initializer: callbacks already come back on the main thread through the frame loop's SynchronizationContext.
using UnityEngine;

namespace Amazon
{
    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject gameObject)
        {
        }
    }
}
