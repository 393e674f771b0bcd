using System;
using TMPro;

/// <summary>
/// One row of the time-attack stats panel.
/// </summary>
[Serializable]
public class LevelEndFieldClass
{
    public TMP_Text Name;
    public TMP_Text Time;
    public TMP_Text Xp;
    public TMP_Text Coin;
}
