using System;
using UnityEngine;

/// <summary>
/// A profile avatar: the id saved as the player's img_url, and its icon.
/// </summary>
[Serializable]
public class Avtar
{
    public string id;
    public Sprite icon;
}
