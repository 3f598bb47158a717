/*
 * Removes this GameObject on request, now or after five seconds.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    // Self destructors.
    public void DestroyMe()
    {
        Destroy(gameObject);
    }

    public void DestroyMeDelayed()
    {
        Destroy(gameObject, 5f);
    }
}
