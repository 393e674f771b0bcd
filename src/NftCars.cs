using System;

/// <summary>
/// The cars the player owns, as the NFT car request returns them.
/// </summary>
[Serializable]
public class NftCars
{
    public Car[] user_owned_cars;
}
