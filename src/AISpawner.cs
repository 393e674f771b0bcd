using UnityEngine;

/// <summary>
/// Spawns a rival at its position, named after the bot profile that LevelGenerator assigned.
/// </summary>
public class AISpawner : MonoBehaviour
{
    public CarLevel Aicarlevel;
    public CarName carName;
    public string AiName;
    public float LaneswitchProbabilty;
    public float RocketDodgeProbabilty;
    public float BombDodgeProbabilty;
    public float OilDodgeProbabilty;
    public float NpcDodgeProbabilty;
    public float Ai_PlayerDodgeProbabilty;
    public float powerUseProbablity;
    public GameObject AICar;

    private void Start()
    {
        GameObject car = Instantiate(AICar, transform.position, Quaternion.identity);
        car.name = AiName;
        car.GetComponent<AICar>().AiProfileName = AiName;
    }
}
