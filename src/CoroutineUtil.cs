/*
 * Provides a coroutine delay timed by Time.realtimeSinceStartup, so it ignores Time.timeScale; a
 * zero or negative time ends without yielding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public static class CoroutineUtil
{
    
    public static IEnumerator WaitForRealSeconds(float time)
    {
        
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        
    }
    
}
