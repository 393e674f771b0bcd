using System;

/// <summary>
/// A bot's car, name and behaviour probabilities, which LevelGenerator copies onto an AISpawner.
/// </summary>
[Serializable]
public class AiProfile
{
    public CarLevel carLevel;
    public CarName carName;
    public string Profilename;
    public float LaneswitchProbabilty;
    public float RocketDodgeProbabilty;
    public float BombDodgeProbabilty;
    public float OilDodgeProbabilty;
    public float NpcDodgeProbabilty;
    public float Ai_PlayerDodgeProbabilty;
    public float powerUseProbablity;
}
