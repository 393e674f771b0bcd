using System;
using UnityEngine;

/// <summary>
/// A car in the HUD's race order: "You" for the player, the AI's profile name for a rival.
/// </summary>
[Serializable]
public class Carsinrace
{
    public string name;
    public GameObject car;
}
