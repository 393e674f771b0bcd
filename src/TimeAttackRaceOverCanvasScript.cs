/*
 * Runs the time-attack race-over screen. Home and Restart play a wipe effect, wait 1.8 seconds of
 * scaled time, then ask the level manager to go home or restart. Win shows the win canvas, shows
 * the stats panel after half a second and requests stats, then half a second later posts the
 * time-attack result. SetPlayerTime passes the finish time to the stats panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeAttackRaceOverCanvasScript : MonoBehaviour
{
    public GameObject winCanvas;
    public GameObject wipeEffect;
    public GameObject statsPanel;
    private readonly float transitionDuration = 1.8f;

    public void Home()
    {
        // The null check runs after the delay, so the instance is tested at the moment the action
        // fires.
        StartCoroutine(TransitionAndAct(() =>
        {
            if (New_LevelManager.Instance != null)
            {
                New_LevelManager.Instance.Event_Home();
            }
            else
            {
                Debug.Log("New_LevelManager.Instance Is Null At :" + gameObject.name);
            }
        }));
    }

    public void Restart()
    {
        StartCoroutine(TransitionAndAct(() =>
        {
            if (New_LevelManager.Instance != null)
            {
                New_LevelManager.Instance.Event_Restart();
            }
            else
            {
                Debug.Log("New_LevelManager.Instance Is Null At :" + gameObject.name);
            }
        }));
    }

    private void PlayWipeEffect()
    {
        wipeEffect.SetActive(true);
    }

    private IEnumerator TransitionAndAct(System.Action action)
    {
        PlayWipeEffect();
        // This wait uses scaled time, so it does not finish while Time.timeScale is 0.
        yield return new WaitForSeconds(transitionDuration);
        action?.Invoke();
    }

    public void SetPlayerTime(float time)
    {
        // GetComponent also finds the component while the panel is inactive, so the time can be
        // set before Win activates it.
        statsPanel.GetComponent<LevelEndStatsTimeAttack>().playerFinishTime = time;
    }

    public void Win()
    {
        StartCoroutine(WinCoroutine());
    }

    private IEnumerator WinCoroutine()
    {
        winCanvas.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        statsPanel.SetActive(true);
        New_LevelManager.Instance.GetLevelEndStats();

        yield return new WaitForSeconds(0.5f);
        // The second delay puts the level-result post after the stats request.
        New_LevelManager.Instance.PostTALevelAPI();
        Debug.Log("Stats Panel Show");
    }

    public void FuelDeduct()
    {
        GameDataManager.instance.DeductFuel();
    }
}
