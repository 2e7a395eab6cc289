/*
 * Switches the window mode and toggles which of the Maximise and Minimise buttons is shown.
 * SetFullScreenMode maximizes the window, and ExitFullScreenMode returns it to a plain window at
 * the size remembered in Awake.
 */
using UnityEngine;


public class FullScreenScript : MonoBehaviour
{
    public GameObject Maximise;
    public GameObject Minimise;

    int originalScreenWidth;
    int originalScreenHeight;

    /// <summary>
    /// On start the window fills the display's native resolution in a full-screen window, showing
    /// the Minimise button.
    /// </summary>
    private void Awake()
    {
        // These values are captured before any mode change so that ExitFullScreenMode can restore
        // the starting size.
        originalScreenWidth = Screen.width;
        originalScreenHeight = Screen.height;
        int width = Display.main.systemWidth;
        int height = Display.main.systemHeight;

        Screen.fullScreen = false;
        Screen.SetResolution(width, height, false);
        Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

        Maximise.SetActive(false);
        Minimise.SetActive(true);
    }

    public void SetFullScreenMode()
    {
        Screen.fullScreen = false;
        Screen.fullScreenMode = FullScreenMode.MaximizedWindow;

        Maximise.SetActive(false);
        Minimise.SetActive(true);
    }

    public void ExitFullScreenMode()
    {
        Screen.fullScreen = false;
        Screen.fullScreenMode = FullScreenMode.Windowed;
        Screen.SetResolution(originalScreenWidth, originalScreenHeight, false);

        Maximise.SetActive(true);
        Minimise.SetActive(false);
    }

}
