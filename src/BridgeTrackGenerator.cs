using UnityEngine;

/// <summary>
/// Lays a row of random track pieces from x = 0 up to trackLength, between a starting piece and an
/// ending piece.
/// </summary>
public class BridgeTrackGenerator : MonoBehaviour
{
    public float trackLength;
    public float trackHeight;
    public float yPosition = -2.88f; 
    public GameObject startingTrackPrefab; 
    public GameObject straightTrackPrefab; 
    public GameObject smallBridgePrefab; 
    public GameObject bigBridgePrefab; 
    public GameObject endingTrackPrefab; 

    void Start()
    {
        Vector2 currentPosition = new Vector2(0, yPosition);
        
        GameObject startingTrack = Instantiate(startingTrackPrefab, currentPosition, Quaternion.identity);
        // Widths come from each placed piece's first child SpriteRenderer bounds (a prefab asset's
        // are empty), so every prefab needs one.
        currentPosition.x += startingTrack.GetComponentInChildren<SpriteRenderer>().bounds.size.x;
        // Every piece's pivot is centred, so the starting piece sits at half its width.
        startingTrack.transform.position = new Vector2(currentPosition.x / 2, yPosition);

        GameObject endingTrack = Instantiate(endingTrackPrefab, currentPosition, Quaternion.identity);
        float endingTrackWidth = endingTrack.GetComponentInChildren<SpriteRenderer>().bounds.size.x;
        // Reserves room for the ending piece, e.g. 100 - 10 - 8 = 82 units left for random pieces.
        float remainingLength = trackLength - currentPosition.x - endingTrackWidth;

        while (remainingLength > 0)
        {
            // The upper bound is exclusive, so only 1, 2 or 3 is picked.
            int trackType = Random.Range(1, 4); 

            float segmentWidth;
            GameObject trackPrefab;

            if (trackType == 1) 
            {
                trackPrefab = straightTrackPrefab;
            }
            else if (trackType == 2) 
            {
                trackPrefab = smallBridgePrefab;
            }
            else 
            {
                trackPrefab = bigBridgePrefab;
            }

            GameObject track = Instantiate(trackPrefab, currentPosition, Quaternion.identity);
            segmentWidth = track.GetComponentInChildren<SpriteRenderer>().bounds.size.x;
            // Clamps the last piece so the ending piece lands at the planned spot, though the
            // sprite itself is not trimmed.
            segmentWidth = Mathf.Min(segmentWidth, remainingLength);
            float halfSegmentWidth = segmentWidth / 2;
            
            // A piece is positioned by its pivot, which is centred, so it is placed at the centre
            // of its width.
            currentPosition.x += halfSegmentWidth;

            currentPosition.y = yPosition; 

            track.transform.position = currentPosition;
            currentPosition.x += halfSegmentWidth;
            remainingLength -= segmentWidth;
        }

        endingTrack.transform.position = new Vector2(currentPosition.x + endingTrackWidth / 2, yPosition);
    }
}
