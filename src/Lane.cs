using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track's four lanes, lane 0 first; traffic and generators read their heights.
/// </summary>
public class Lane : MonoBehaviour
{
    public List<Transform> laneposition = new List<Transform>();
}
