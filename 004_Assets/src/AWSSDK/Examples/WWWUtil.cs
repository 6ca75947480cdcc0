/*
 * Coroutine helper that yields once per frame until a WWW finishes or reports an error, with an
 * optional timeout in seconds measured on Time.time.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

namespace AWSSDK.Examples
{
    public static class WWWUtil
    {
        public static IEnumerator WaitForWWW(WWW www, float timeout = 0)
        {
            if (www == null)
                yield break;
        
            // A timeout of 0 or less means no limit. For example, a timeout of 5 started at
            // Time.time 10 gives up after 15.
            float absoluteTimeout = Time.time + timeout;
            
            while (!www.isDone && www.error == null)
            {
                if (timeout > 0f && Time.time > absoluteTimeout)
                {
                    yield break;
                }
                yield return null;
            }
        }
    }
}
