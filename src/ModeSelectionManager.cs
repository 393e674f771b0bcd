/*
 * A MonoBehaviour whose Start and Update methods are both empty.
 */
using Unity.Netcode;
using UnityEngine;

public class ModeSelectionManager : MonoBehaviour
{
    void Start()
    {

    }


    void Update()
    {

    }


}
