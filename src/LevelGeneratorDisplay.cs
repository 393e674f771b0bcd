/*
 * Holds LevelGenerator's latest statistics; UpdateButton pulls them from the LevelGenerator on
 * this GameObject.
 */
using UnityEngine;

public class LevelGeneratorDisplay : MonoBehaviour
{
    public ReturnableValues returnable;

    public void UpdateButton()
    {
        LevelGenerator generator = GetComponent<LevelGenerator>();
        returnable = generator.GetValuesInReturnablevalues();
    }
}
