/*
 * Clamps the scroll content's anchored position, axis by axis, into the box from minBounds to
 * maxBounds on every LateUpdate. For example, y 650 with a maximum y of 500 becomes 500.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestrictedScrolling : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Vector2 minBounds;
    public Vector2 maxBounds;

    void LateUpdate()
    {
        Vector2 clampedPosition = scrollRect.content.anchoredPosition;
        clampedPosition.x = Mathf.Clamp(clampedPosition.x, minBounds.x, maxBounds.x);
        clampedPosition.y = Mathf.Clamp(clampedPosition.y, minBounds.y, maxBounds.y);

        scrollRect.content.anchoredPosition = clampedPosition;
    }
}
