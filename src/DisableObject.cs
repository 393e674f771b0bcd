/*
 * Deactivates its own GameObject whenever DisableObjectAfterUse is called.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour
{
    void DisableObjectAfterUse()
    {
        gameObject.SetActive(false);
    }
}
