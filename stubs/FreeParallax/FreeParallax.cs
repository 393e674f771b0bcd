// Stand-in for the FreeParallax library's background scroller: Countdown only switches it on
// when the race starts; it draws nothing.
using UnityEngine;

public class FreeParallax : MonoBehaviour
{
}
