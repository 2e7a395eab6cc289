/*
 * At start, sets a 600 by 350 window, a 60 fps target and 4x antialiasing.
 */
using UnityEngine;

public class WindowStyleManager : MonoBehaviour
{
    void Start()
    {
        Screen.SetResolution(600, 350, false);
        Application.targetFrameRate = 60;
        QualitySettings.antiAliasing = 4;
        Screen.fullScreenMode = FullScreenMode.Windowed;
    }
}
