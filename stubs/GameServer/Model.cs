// Stand-in for the game's web back end: the in-memory records (also the shape of seed.json).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameServer
{
    public class Xp
    {
        [JsonProperty("current_xp")] public int CurrentXp;
        [JsonProperty("next_xp_reward")] public int NextXpReward;
        [JsonProperty("previous_xp_reward")] public int PreviousXpReward;
    }

    public class Car
    {
        [JsonProperty("carName")] public string CarTitle;
        [JsonProperty("id")] public string Id;
        [JsonProperty("CarName")] public string CarName;
        [JsonProperty("nftId")] public int NftId;
        [JsonProperty("CarLevel")] public int CarLevel;
    }

    public class RewardRecord
    {
        [JsonProperty("_id")] public string Id;
        [JsonProperty("description")] public string Description;
        [JsonProperty("coins")] public int Coins;
        [JsonProperty("gems")] public int Gems;
        [JsonProperty("has_reward_claimed_status")] public bool Claimed;
    }

    public class User
    {
        [JsonProperty("_id")] public string Id;
        [JsonProperty("user_id")] public string UserId;
        [JsonProperty("username")] public string Username;
        [JsonProperty("email")] public string Email;
        [JsonProperty("password")] public string Password;
        [JsonProperty("token")] public string Token;
        [JsonProperty("wallet_address")] public string WalletAddress = "";
        [JsonProperty("has_wallet_address_added")] public bool HasWalletAddressAdded;
        [JsonProperty("has_claimed_free_nft")] public bool HasClaimedFreeNft;
        [JsonProperty("user_progress_id")] public string UserProgressId;
        [JsonProperty("img_url")] public string ImgUrl = "";
        [JsonProperty("rewardClaimedAt")] public string RewardClaimedAt = "";
        [JsonProperty("xp")] public Xp Xp = new Xp();
        [JsonProperty("coins")] public int Coins;
        [JsonProperty("gems")] public int Gems;
        [JsonProperty("fuel")] public int Fuel;
        [JsonProperty("cars")] public List<Car> Cars = new List<Car>();
        [JsonProperty("rewards")] public List<RewardRecord> Rewards = new List<RewardRecord>();
    }

    public class Objective
    {
        [JsonProperty("completed")] public bool Completed;
        [JsonProperty("objectiveString")] public string ObjectiveString;
    }

    public class Progress
    {
        [JsonProperty("_id")] public string Id;
        [JsonProperty("objective")] public List<Objective> Objectives = new List<Objective>();
    }

    public class TimeAttackLevel
    {
        [JsonProperty("_id")] public string Id;
        [JsonProperty("name")] public string Name;
        [JsonProperty("level_reward")] public int LevelReward;
        [JsonProperty("winner")] public string Winner = "";
        [JsonProperty("is_reward_in_pol")] public bool IsRewardInPol;
        [JsonProperty("is_active")] public bool IsActive;
        [JsonProperty("level_number")] public int LevelNumber;
        // Either a fixed ISO 8601 UTC time, or hours from server start (so the seed never goes stale).
        [JsonProperty("expiry_time")] public string ExpiryTime;
        [JsonProperty("expires_in_hours")] public double? ExpiresInHours;
    }

    public class GemPack
    {
        [JsonProperty("_id")] public string Id;
        [JsonProperty("name")] public string Name;
        [JsonProperty("quantity")] public int Quantity;
        [JsonProperty("amount")] public decimal Amount;
        [JsonProperty("image_url")] public string ImageUrl = "";
    }

    public class RaceSave
    {
        public string UserId;
        public string Level;
        public string Time;
        public string Rank;
    }

    public class TimeAttackResult
    {
        public string UserId;
        public int LevelNumber;
        public double Time;
    }

    public class Seed
    {
        [JsonProperty("users")] public List<User> Users = new List<User>();
        [JsonProperty("progress")] public List<Progress> Progress = new List<Progress>();
        [JsonProperty("time_attack_levels")] public List<TimeAttackLevel> TimeAttackLevels = new List<TimeAttackLevel>();
        [JsonProperty("gem_packs")] public List<GemPack> GemPacks = new List<GemPack>();
    }
}
