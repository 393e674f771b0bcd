using UnityEngine;

/// <summary>
/// Marks a boss level: while one is in the scene Countdown runs the boss timer and FinishLine
/// counts a finish as a win.
/// </summary>
public class CityBossAI : MonoBehaviour
{
}
