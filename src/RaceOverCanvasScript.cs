using TMPro;
using UnityEngine;

/// <summary>
/// The results panel: the player's time, each rival's estimated time, then the win or lose panel
/// with the stars and the rank.
/// </summary>
public class RaceOverCanvasScript : MonoBehaviour
{
    [SerializeField] private TMP_Text playerTimeText;
    [SerializeField] private TMP_Text[] aiTimeTexts;
    [SerializeField] private GameObject winPanel;
    [SerializeField] private GameObject loosePanel;
    [SerializeField] private TMP_Text winRankText;
    [SerializeField] private TMP_Text looseRankText;
    [SerializeField] private GameObject[] stars;
    private int aiTimesShown;

    public void SetPlayerTime(float time)
    {
        playerTimeText.text = FormatTime(time);
    }

    /// <summary>
    /// Fills the next rival row; rivals beyond the rows are not shown.
    /// </summary>
    public void SetAITime(GameObject aiCar, float time)
    {
        if (aiTimesShown >= aiTimeTexts.Length)
        {
            return;
        }
        aiTimeTexts[aiTimesShown].text = aiCar.GetComponent<AICar>().AiProfileName + " " + FormatTime(time);
        aiTimesShown++;
    }

    public void Win(int starCount, int rank)
    {
        ShowResult(winPanel, winRankText, starCount, rank);
    }

    public void Loose(int starCount, int rank)
    {
        ShowResult(loosePanel, looseRankText, starCount, rank);
    }

    /// <summary>
    /// Ranks are zero-based, so rank 0 is shown as "Rank 1".
    /// </summary>
    private void ShowResult(GameObject panel, TMP_Text rankText, int starCount, int rank)
    {
        panel.SetActive(true);
        rankText.text = "Rank " + (rank + 1);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < starCount);
        }
    }

    private string FormatTime(float time)
    {
        return string.Format("{0:00}:{1:00}", Mathf.FloorToInt(time / 60), Mathf.FloorToInt(time % 60));
    }
}
