/*
 * Updates an installed desktop app from a download link given on the command line. On start it
 * works out the install folder from the updater's own executable path and closes any running
 * instance of the main app. It then starts a coroutine that downloads a zip into memory, extracts
 * it over the install folder and moves the contents of an "update" subfolder up a level. It then
 * runs chmod, starts the main executable and quits. The isUpdating and isFailed flags, set by the
 * coroutine and by ShowError, decide whether Update spins or pulses the loading icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.IO.Compression;

public class DrainPlanUpdater : MonoBehaviour
{
    [Header("UI")]
    public TextMeshProUGUI progressText;
    public Slider downloadProgressSlider;
    public TextMeshProUGUI UpdateVersionText;
    public TextMeshProUGUI rightsReservedText;
    public GameObject LoadingIcon;

    /// <summary>
    /// Filled in by Start and SetupPaths; pathToDrainPlan is the install root used for the zip
    /// file, the extraction target and chmod.
    /// </summary>
    private string version;
    private string downloadLink;
    private string pathToDrainPlan;
    private string DrainPlanExecutable;
    /// <summary>
    /// The chmod step after extraction runs only when this is true.
    /// </summary>
    private bool isMacOS = false;

    /// <summary>
    /// Update reads these every frame to choose between spinning and pulsing the icon.
    /// </summary>
    private bool isUpdating = false;
    private bool isFailed = false;

    private Image loadingIconImage;

    void Awake()
    {
        // Fixes a small windowed size before the first frame is drawn.
        Screen.SetResolution(600, 350, FullScreenMode.Windowed);
    }

    void Start()
    {
        // Starts the icon fully transparent and inactive, so FadeInLoadingIcon fades it in from
        // zero alpha.
        if (LoadingIcon != null)
        {
            loadingIconImage = LoadingIcon.GetComponent<Image>();
            Color col = loadingIconImage.color;
            col.a = 0f;
            loadingIconImage.color = col;
            LoadingIcon.SetActive(false);
        }

        string[] args = System.Environment.GetCommandLineArgs();
        // Index 0 is the executable path, so at least three arguments are needed; for [exe,
        // "1.2.0", url], version is "1.2.0" and the link is url.
        if (args.Length >= 3)
        {
            version = args[args.Length - 2];
            downloadLink = args[args.Length - 1];

            UpdateVersionText.text = "Updating to version " + version;
            rightsReservedText.text = $"© {DateTime.Now.Year} DrainPlan. All rights reserved";

            downloadProgressSlider.value = 0f;
            progressText.text = "Fetching update data…";

            SetupPaths();
            CheckAndCloseDrainPlan();
            // SetupPaths must run first, because the coroutine builds its zip path and extraction
            // target from pathToDrainPlan.
            StartCoroutine(DownloadAndReplaceUpdate(version, downloadLink));
        }
        else
        {
            UpdateVersionText.text = "Unable to update";
            progressText.text = "Update information missing.\n" + "<size=90%><color=#FF6767>Please run the updater from DrainPlan.";
        }
    }

    void SetupPaths()
    {
        try
        {
            // Set without checking the platform, so the chmod step depends only on this line
            // having run.
            isMacOS = true;

            // Climbs four parent folders from the folder holding the updater's own executable to
            // reach the install root.
            string updaterExePath = Process.GetCurrentProcess().MainModule.FileName;
            pathToDrainPlan = Path.GetDirectoryName(updaterExePath);

            pathToDrainPlan = Path.GetDirectoryName(pathToDrainPlan); // MacOS
            pathToDrainPlan = Path.GetDirectoryName(pathToDrainPlan); // Contents
            pathToDrainPlan = Path.GetDirectoryName(pathToDrainPlan); // DrainPlan.app
            pathToDrainPlan = Path.GetDirectoryName(pathToDrainPlan); // DrainPlan

            // Fix main executable path for .app bundles
            DrainPlanExecutable = Path.Combine(pathToDrainPlan, "Contents", "MacOS", "DrainPlan");
        }
        catch (Exception e)
        {
            ShowError("Unable to determine platform paths.", e.Message);
        }
    }

    void CheckAndCloseDrainPlan()
    {
        try
        {
            Process[] processes = Process.GetProcessesByName("DrainPlan");
            foreach (Process proc in processes)
            {
                proc.CloseMainWindow();
                // Asks each matching process to close its main window and waits up to 5000 ms
                // before killing it, so the app is stopped before its files are replaced.
                if (!proc.WaitForExit(5000)) proc.Kill();
            }
        }
        catch (Exception e)
        {
            ShowError("Could not close DrainPlan.", e.Message);
        }
    }

    IEnumerator DownloadAndReplaceUpdate(string ver, string url)
    {
        isUpdating = true;
        isFailed = false;

        yield return FadeInLoadingIcon();

        const string zipFile = "temp_update.zip";
        // The zip file is written inside the install folder itself and deleted after extraction.
        string zipPath = Path.Combine(pathToDrainPlan, zipFile);

        // DownloadHandlerBuffer keeps the whole response in memory, so nothing is written to disk
        // until the download has finished.
        using var req = UnityWebRequest.Get(url);
        req.downloadHandler = new DownloadHandlerBuffer();
        var op = req.SendWebRequest();

        while (!op.isDone)
        {
            // While offline, the label shows a notice and the loop checks again every 2 seconds
            // without moving the slider.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                progressText.text = "Connecting…\n<size=90%><color=#FFAA33>No internet.";
                yield return new WaitForSeconds(2f);
            }
            else
            {
                // Stretches the request's progress so that 0.9 counts as full; for example, 0.45
                // becomes 0.5.
                float visual = Mathf.Clamp01(op.progress / 0.9f);
                downloadProgressSlider.value = visual;

                // The stage labels come only from the download fraction: 0.5 is not below 0.50, so
                // it shows "Extracting files…" at 50%.
                string status =
                    visual < 0.25f ? "Getting v" + ver +" packages…" :
                    visual < 0.50f ? "Downloading files…" :
                    visual < 0.75f ? "Extracting files…" :
                                     "Almost done…";

                int percent = Mathf.RoundToInt(visual * 100f);
                progressText.text = $"{status} ({percent}%)";

                // From 97% onward the loop waits for the half-second fade-out before it checks the
                // request again.
                if (visual >= 0.97f)
                {
                    yield return FadeOutLoadingIcon();
                }

                yield return null;
            }
        }

        if (req.result != UnityWebRequest.Result.Success)
        {
            ShowError("Unable to download update.", req.error);
            yield break;
        }

        try
        {
            File.WriteAllBytes(zipPath, req.downloadHandler.data);
            // The true argument lets the extracted files overwrite existing files at the same
            // paths.
            ZipFile.ExtractToDirectory(zipPath, pathToDrainPlan, true);
            File.Delete(zipPath);

            string updateFolderPath = Path.Combine(pathToDrainPlan, "update");
            // Moves the top-level files and folders of "update" into the install root, deleting
            // any same-named file or folder first, since File.Move and Directory.Move throw if the
            // destination exists.
            if (Directory.Exists(updateFolderPath))
            {
                string[] files = Directory.GetFiles(updateFolderPath);
                foreach (string file in files)
                {
                    string dest = Path.Combine(pathToDrainPlan, Path.GetFileName(file));
                    if (File.Exists(dest)) File.Delete(dest);
                    File.Move(file, dest);
                }

                string[] dirs = Directory.GetDirectories(updateFolderPath);
                foreach (string dir in dirs)
                {
                    string dest = Path.Combine(pathToDrainPlan, Path.GetFileName(dir));
                    if (Directory.Exists(dest)) Directory.Delete(dest, true);
                    Directory.Move(dir, dest);
                }

                // The folder is removed only if nothing is left in it after the moves.
                if (Directory.GetFileSystemEntries(updateFolderPath).Length == 0)
                    Directory.Delete(updateFolderPath);
            }

            // Fix permissions on macOS
            if (isMacOS)
            {
                // Recursively sets mode 755 on the whole install tree so the extracted files can
                // be executed, and waits for it to finish before starting the app.
                Process chmodProcess = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "/bin/chmod",
                        Arguments = "-R 755 \"" + pathToDrainPlan + "\"",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    }
                };
                chmodProcess.Start();
                chmodProcess.WaitForExit();
            }

            // Starts the main executable without waiting for it, then the updater quits.
            Process.Start(new ProcessStartInfo
            {
                FileName = DrainPlanExecutable,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            });
        }
        catch (Exception e)
        {
            ShowError("Unable to apply update files.", e.Message);
            yield break;
        }

        isUpdating = false;
        Application.Quit();
    }

    void ShowError(string friendly, string detail)
    {
        // Switches Update from spinning to pulsing; the label shows the friendly text followed by
        // the detail in smaller red text.
        isFailed = true;
        isUpdating = false;

        UpdateVersionText.text = "Unable to update";
        progressText.text = friendly + "\n<size=90%><color=#FF6767>" + detail;
    }

    void Update()
    {
        if (LoadingIcon == null) return;

        if (isUpdating)
        {
            // Turns the icon clockwise at 90 degrees per second, using unscaled time.
            LoadingIcon.transform.Rotate(0, 0, -90f * Time.unscaledDeltaTime);
        }
        else if (isFailed)
        {
            // PingPong goes 0→1→0 over 2 seconds; t = 0.5 gives alpha 0.6.
            float t = Mathf.PingPong(Time.unscaledTime, 1f);
            if (loadingIconImage != null)
            {
                Color c = loadingIconImage.color;
                c.a = Mathf.Lerp(0.2f, 1f, t);
                loadingIconImage.color = c;
            }
        }
    }

    IEnumerator FadeInLoadingIcon()
    {
        if (LoadingIcon == null) yield break;

        if (loadingIconImage == null)
            loadingIconImage = LoadingIcon.GetComponent<Image>();

        LoadingIcon.SetActive(true);
        Color col = loadingIconImage.color;
        col.a = 0f;
        loadingIconImage.color = col;

        float duration = 0.5f;
        float t = 0f;
        // On the last frame t can pass duration, but Lerp clamps the alpha at 1.
        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            col.a = Mathf.Lerp(0f, 1f, t / duration);
            loadingIconImage.color = col;
            yield return null;
        }
    }

    IEnumerator FadeOutLoadingIcon()
    {
        if (LoadingIcon == null) yield break;

        if (loadingIconImage == null)
            loadingIconImage = LoadingIcon.GetComponent<Image>();

        Color col = loadingIconImage.color;
        // Fades from the current alpha, so starting a fade-out before the fade-in has finished
        // does not make the icon jump.
        float startA = col.a;

        float duration = 0.5f;
        float t = 0f;
        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            col.a = Mathf.Lerp(startA, 0f, t / duration);
            loadingIconImage.color = col;
            yield return null;
        }

        // Deactivated only after the alpha reaches zero.
        LoadingIcon.SetActive(false);
    }
}
