using System;

/// <summary>
/// The player's profile as the back end sends it; field names match its JSON keys.
/// </summary>
[Serializable]
public class PlayerData
{
    public string _id;
    public string user_id;
    public string username;
    public string wallet_address;
    public bool has_wallet_address_added;
    public bool has_claimed_free_nft;
    public string user_progress_id;
    public string img_url;
    public string rewardClaimedAt;
    public Player_Profile player_profile;
    public Currency currency;
}

[Serializable]
public class Player_Profile
{
    public Xp xp;
}

/// <summary>
/// XP now, and the XP of the previous and next rewards that bound the XP bar.
/// </summary>
[Serializable]
public class Xp
{
    public float current_xp;
    public float next_xp_reward;
    public float previous_xp_reward;
}

[Serializable]
public class Currency
{
    public int coins;
    public int gems;
}
