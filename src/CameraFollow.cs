/*
 * Keeps the camera at a fixed horizontal offset from the object tagged Player, which is looked up
 * again every Update. Its height eases toward the player's height plus carHeightOffset, clamped
 * between minoffset and maxoffset.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject followTransform;
    [SerializeField] private float minoffset;
    [SerializeField] private float maxoffset;
    [SerializeField] private float carHeightOffset;
    public float offset;
    private void Update()
    {
        followTransform = GameObject.FindGameObjectWithTag("Player");
    }
    // Update is called once per frame
    void LateUpdate()
    {
        if (followTransform != null)
        {
            // Lerp with Time.deltaTime * 2 closes about 2·dt of the vertical gap each frame.
            transform.position = new Vector3(followTransform.transform.position.x + offset, Mathf.Clamp(Mathf.Lerp(transform.position.y, followTransform.transform.position.y + carHeightOffset, Time.deltaTime * 2f), minoffset, maxoffset), transform.position.z);
        }
        
    }
}
