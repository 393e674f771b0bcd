/*
 * Serializable data types that describe cars and their upgrade stats, which Unity can store in
 * assets and inspector fields. Car holds a car's identity, sprites, class and type, ownership and
 * selection flags, and Addressables references to its player and AI prefabs. Its per-level stats
 * sit in a CarstatsHolder array. CarList and AiList instead keep six fixed Carstat fields, Level1
 * to Level6. Carstat is the shared set of numbers for one level: upgrade price, health, speed,
 * acceleration timing, handling, nitro and two AI probabilities.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

[Serializable]public class CarstatsHolder
{
    /// <summary>
    /// One Carstat per upgrade level, kept in array order.
    /// </summary>
    public Carstat[] level;
}
[Serializable]
public class Car
{
    public string carName;
    public string id;
    public CarName CarName;
    public Sprite carIcon;
    public Sprite carCard;
    public CarClass carClass;
    public CarCatagoory carType;
    public int nftId;
    public int CarLevel;
    public bool aiLoaded;
    public bool Owned;
    public bool SelectedCar;
    /// <summary>
    /// Addressables references name an asset to load at runtime rather than holding the loaded
    /// prefab directly.
    /// </summary>
    public AssetReferenceGameObject playerCar;
    public AssetReference aiCar;

    public CarstatsHolder carstatsHolder;
}

[Serializable]
public class CarList
{
    public CarName CarName;

    public string carName;
    public Sprite carIcon;
    public GameObject carObj;
    public AssetReferenceGameObject Car;

    public CarClass carClass;
    public CarCatagoory carType;
    public Carstat Level1;
    public Carstat Level2;
    public Carstat Level3;
    public Carstat Level4;
    public Carstat Level5;
    public Carstat Level6;

}

[Serializable]
public class AiList
{
    public CarName CarName;
    public string carName;
    public GameObject carObj;
    public CarClass carClass;
    public CarCatagoory carType;
    public bool loaded;
    public Carstat Level1;
    public Carstat Level2;
    public Carstat Level3;
    public Carstat Level4;
    public Carstat Level5;
    public Carstat Level6;
}

[Serializable]
public class Carstat
{
    public float PriceToUpgrade;

    public float maxHealth;
    public float topSpeed;
    public float accleration;
    public float acclerationTime;
    public float DeacclerationTime;
    public float handling;
    public float nitro;
    public float ObstacleDodgeProbability;
    public float PowerUseProbability;
}
