/*
 * An asset that holds the server base address and one path string for each endpoint, all set in
 * the inspector. Each Link_ method joins MainServer directly to one path and returns the result.
 * Callers such as the gem shop get their request targets from here, so a changed base address
 * changes every endpoint. The strings are joined with no separator: a base of "srv/" and a path of
 * "login" gives "srv/login", while "srv" gives "srvlogin". Matching slashes therefore depends on
 * the stored values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Link", menuName = "ScriptableObjects/LinkContainer", order = 1)]
public class LinkContainer : ScriptableObject
{
    /// <summary>
    /// The shared prefix for every link this asset builds.
    /// </summary>
    public string MainServer;
    public string Post_LoginThirdWeb;
    public string Post_Login;
    public string Post_SignUp;
    public string Post_VerifyOTP;
    public string Post_ForgotPassword;
    public string Post_ResetPassword;
    public string Post_VerifyResetPassword;
    public string Get_CarstatsFromServer;
    public string Get_PlayerProfile;
    public string Post_NftCars;
    public string Post_SaveNftCars;
    public string Post_UpgradeNftCars;
    public string Get_PlayerProgress;
    public string Get_FuelDeduction;
    public string Get_FuelUpdate;
    public string Get_AllAvtars;
    public string Post_UpdateAvtar;
    public string Post_BuyAvtar;
    public string Get_AllDailyRewards;
    public string Get_Claim_DailyReward;
    public string Post_SaveProfileImage;
    public string Post_SaveGiftCar;
    public string Get_CarFetch;
    public string Post_RaceSave;
    public string Post_UnlockChapter;
    public string Post_UnlockNextLevel;
    public string Post_AddJemsToUser;
    public string Link_ThirdWebLogin()
    {
        return MainServer + Post_LoginThirdWeb;
    }
    public string Link_Login()
    {
        return MainServer + Post_Login;
    }
    public string Link_SignUp()
    {
        return MainServer + Post_SignUp;
    }
    public string Link_VerifyOtp()
    {
        return MainServer + Post_VerifyOTP;
    }
    public string Link_NftCar()
    {
        return MainServer + Post_NftCars;
    }
    public string Link_SaveNftCar()
    {
        return MainServer + Post_SaveNftCars;
    }
    public string Link_UpgradeNftCar()
    {
        return MainServer + Post_UpgradeNftCars;
    }

    public string Link_DeductFuel()
    {
        return MainServer + Get_FuelDeduction;
    }
    public string Link_FuelUpdate()
    {
        return MainServer + Get_FuelUpdate;
    }
    public string Link_ForgetPassword()
    {
        return MainServer + Post_ForgotPassword;
    }
    public string Link_ResetPassword()
    {
        return MainServer + Post_ResetPassword;
    }
    public string Link_PlayerProfile()
    {
        return MainServer + Get_PlayerProfile;
    }

    public string Link_Get_CarstatsFromServer()
    {
        return MainServer + Get_CarstatsFromServer;
    }

    public string Link_AllAvtars()
    {
        return MainServer + Get_AllAvtars;
    }

    public string Link_UpdateAvtar()
    {
        return MainServer + Post_UpdateAvtar;
    }

    public string Link_BuyAvtar()
    {
        return MainServer + Post_BuyAvtar;
    }

    public string Link_AllDailyRewards()
    {
        return MainServer + Get_AllDailyRewards;
    }

    public string Link_Claim_DailyReward()
    {
        // This is the only link that adds data at run time: the current user's id goes right after
        // the path. It therefore needs GameDataManager's user data to be loaded, and the path must
        // end where the id should start.
        return MainServer + Get_Claim_DailyReward + GameDataManager.instance.DataHolder.data._id;
    }

    public string Link_SaveProfileImage()
    {
        return MainServer + Post_SaveProfileImage;
    }

    public string Link_SaveGiftCar()
    {
        return MainServer + Post_SaveGiftCar;
    }

    public string Link_CarFetch()
    {
        return MainServer + Get_CarFetch;
    }

    public string Link_RaceSave()
    {
        return MainServer + Post_RaceSave;
    }

    public string Link_UnlockChapter()
    {
        return MainServer + Post_UnlockChapter;
    }

    public string Link_UnlockNextLevel()
    {
        return MainServer + Post_UnlockNextLevel;
    }

    public string Link_PlayerProgress()
    {
        return MainServer + Get_PlayerProgress;
    }

    public string Link_VerifyResetPassword()
    {
        return MainServer + Post_VerifyResetPassword;
    }
    /// <summary>
    /// Used by the gem shop's purchase check as the target of its POST.
    /// </summary>
    public string Link_AddJemsToUser()
    {
        return MainServer + Post_AddJemsToUser;
    }
}
