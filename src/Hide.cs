/*
 * Deactivates this GameObject when the private HideMe is called by name.
 */
using UnityEngine;

public class Hide : MonoBehaviour
{	
    void HideMe()
    {
        gameObject.SetActive(false);
    }
}
