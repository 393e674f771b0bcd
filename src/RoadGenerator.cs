/*
 * Lays totalRoadSegments copies of two prefabs in alternation (even indices desertRoad1, odd
 * desertRoad2) along z, roadLength apart, as children of this object; the defaults give z 0 to
 * 1610. GenerateRoad first calls ClearRoad, which destroys children from the last index down.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadGenerator : MonoBehaviour
{
    public GameObject desertRoad1;
    public GameObject desertRoad2;
    public int totalRoadSegments = 162;
    public float roadLength = 10f;

    public void GenerateRoad()
    {
        ClearRoad();

        for (int i = 0; i < totalRoadSegments; i++)
        {
            GameObject roadSegment;
            if (i % 2 == 0)
            {
                roadSegment = Instantiate(desertRoad1);
            }
            else
            {
                roadSegment = Instantiate(desertRoad2);
            }

            roadSegment.transform.position = new Vector3(0f, 0f, i * roadLength);
            roadSegment.transform.parent = this.transform;
        }
    }

    public void ClearRoad()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

}
