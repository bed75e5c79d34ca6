/*
 * Sets up the title screen. On start it stores a default CPU level (Level2) and player side
 * (Black) in PlayerPrefs when they are missing. The two buttons load the battle or practice scene
 * after a short delay.
 */
using UnityEngine;
using Models;
using System.Collections;

/// <summary>
/// タイトル画面
/// </summary>
public class TitleController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (!PlayerPrefs.HasKey(PlayerPrefKeys.ConditionCpuLevel))
        {
            PlayerPrefs.SetString(PlayerPrefKeys.ConditionCpuLevel, ComLevel.Level2.ToString());
        }
        if (!PlayerPrefs.HasKey(PlayerPrefKeys.ConditionPlayerTeban))
        {
            PlayerPrefs.SetString(PlayerPrefKeys.ConditionPlayerTeban, TileType.Black.ToString());
        }
    }

    IEnumerator ProcessStart(string sceneName)
    {
        yield return new WaitForSeconds(0.2f);
        // The scene loads only after the 0.2 second wait has passed.
        Application.LoadLevel(sceneName);
    }

    private void PlayButtonClicked()
    {
        StartCoroutine(ProcessStart(Apps.Scene.Battle));
    }
    private void PracticeButtonClicked()
    {
        StartCoroutine(ProcessStart(Apps.Scene.Practice));
    }
    
}
