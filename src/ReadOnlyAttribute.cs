/*
 * Marker attribute on LevelGenerator's Car field, built on Unity's PropertyAttribute.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

    void Start()
    {

    }

    void Update()
    {

    }
}
