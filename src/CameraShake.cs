/*
 * Shakes the camera by moving it randomly around the spot it held when Shake was called, then puts
 * it back when the duration ends.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private Vector3 cameraInitialPosition;
    public Camera mainCamera; // Reference to the main camera
     private Coroutine shakeCoroutine;

    public void Shake(float magnitude, float duration)
    {
        // A new shake first stops the running one and restores the saved spot. This keeps a shaken
        // position from being saved as the new resting point.
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            mainCamera.transform.position = cameraInitialPosition;
        }

        cameraInitialPosition = mainCamera.transform.position;
        shakeCoroutine = StartCoroutine(ShakeCoroutine(magnitude, duration));
    }

    private System.Collections.IEnumerator ShakeCoroutine(float magnitude, float duration)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // Each axis moves by up to ±magnitude. For example, a magnitude of 0.2 keeps the
            // camera within 0.2 units of its resting spot.
            float offsetX = Random.Range(-1f, 1f) * magnitude;
            float offsetY = Random.Range(-1f, 1f) * magnitude;

            mainCamera.transform.position = cameraInitialPosition + new Vector3(offsetX, offsetY, 0f);

            elapsed += Time.deltaTime;

            yield return null;
        }

        mainCamera.transform.position = cameraInitialPosition;
    }
}
