/// <summary>
/// Rarity of a car.
/// </summary>
public enum CarCatagoory
{
    Common,
    Rare,
    Epic,
    Legendary
}
