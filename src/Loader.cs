/*
 * Opens the scene named in GameManager.levelToLoad, or the menu if none is set, keeping the screen
 * awake only for the two game levels.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{

    private void Start()
    {
        if (GameManager.levelToLoad == null)
        {
            Application.LoadLevel("Menu");
        }
        else
        {
            if (GameManager.levelToLoad == "Game" || GameManager.levelToLoad == "Game2")
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            Application.LoadLevel(GameManager.levelToLoad);
        }
    }
}
