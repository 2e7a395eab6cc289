/*
 * Build empties the player's scene, then creates the updater scene for "updater" and the drawing
 * scene for any other name. Each GameObject adds itself to Player.Scene when constructed, so
 * creation order is the order in which frames and "show" visit objects. References that an editor
 * scene would hold are set right after each component is added. No frame runs here, so Awake and
 * Start wait for the caller's next Player.Frame.
 */
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code and wires the fields that the editor would.
/// </summary>
public static class Scenes
{
    public static void Build(string scene)
    {
        // Clearing also resets HasQuit, so a rebuilt scene starts running again.
        Player.Clear();
        if (scene == "updater")
        {
            Updater();
        }
        else
        {
            Drawing();
        }
    }

    static GameObject Add(string name, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        // The parent chain decides activeInHierarchy, so deactivating Prompt also takes PromptText
        // out of the frames.
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    // A UI object, whose RectTransform has a screen position and size.
    static GameObject AddRect(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject gameObject = new GameObject(name);
        // The RectTransform is added before the parent is set, because it replaces the object's
        // plain Transform.
        RectTransform rect = gameObject.AddComponent<RectTransform>();
        rect.parent = parent?.transform;
        // The position is the centre, so Area spans x 100 to 900 and y 100 to 700, and Panel spans
        // x 200 to 400 and y 250 to 350.
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return gameObject;
    }

    static void Drawing()
    {
        GameObject window = Add("Window");
        FullScreenScript fullScreen = window.AddComponent<FullScreenScript>();
        fullScreen.Maximise = Add("Maximise", window);
        fullScreen.Minimise = Add("Minimise", window);

        GameObject saved = Add("SavedPrompt");
        DrawingSavedPrompt prompt = saved.AddComponent<DrawingSavedPrompt>();
        prompt.Prompt = Add("Prompt", saved);
        prompt.prompt_text = Add("PromptText", prompt.Prompt).AddComponent<TextMeshProUGUI>();

        GameObject area = AddRect("Area", null, 500, 400, 800, 600);
        AddRect("Panel", area, 300, 300, 200, 100).AddComponent<DragScript>().Area = area;

        GameObject dimension = Add("Dimension");
        dimension.AddComponent<DimensionScript>();
        Add("Handle", dimension).AddComponent<DimensionHandler>();
        Add("Pan").AddComponent<PanScript>();
        Add("Plot").AddComponent<PlotTool>();
        Add("Cursor").AddComponent<CursorManager>();

        GameObject model = Add("Model");
        // The stub Renderer starts with shadows on; the drawing tests expect them off after the
        // first frame.
        model.AddComponent<Renderer>();
        model.AddComponent<DisableOcclusionCulling>();

        GameObject title = Add("Title");
        title.AddComponent<TextMeshProUGUI>().text = "Drain Plan";
        title.AddComponent<VertexColorCycler>();
    }

    static void Updater()
    {
        GameObject window = Add("Updater");
        window.AddComponent<WindowStyleManager>();
        DrainPlanUpdater updater = window.AddComponent<DrainPlanUpdater>();
        updater.progressText = Add("ProgressText", window).AddComponent<TextMeshProUGUI>();
        updater.UpdateVersionText = Add("VersionText", window).AddComponent<TextMeshProUGUI>();
        updater.rightsReservedText = Add("RightsText", window).AddComponent<TextMeshProUGUI>();
        updater.downloadProgressSlider = Add("Slider", window).AddComponent<Slider>();
        updater.LoadingIcon = Add("LoadingIcon", window);
        updater.LoadingIcon.AddComponent<Image>();
    }
}
