using System;

/// <summary>
/// The profile answer: its status, the player's token and the player's data.
/// </summary>
[Serializable]
public class PlayerData_Req
{
    public int status;
    public string access_token;
    public PlayerData data;
}
