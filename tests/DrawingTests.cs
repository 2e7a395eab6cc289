/*
 * Each test sets an 800x600 window, builds the drawing scene and runs its first frame. It then
 * calls components' public methods, moves the mouse and runs 60-per-second frames, checking
 * objects found by name in Player.Scene. The assembly attribute runs the tests one at a time,
 * since the scene, Screen and Input are static and shared by every test.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the drawing scene's first frame, in a window that was 800x600.
public class DrawingTests
{
    public DrawingTests()
    {
        Screen.SetResolution(800, 600, false);
        Scenes.Build("drawing");
        Player.Frame(0f);
    }

    static GameObject Find(string name) => Player.Scene.First(o => o.name == name);
    static T Find<T>(string name) => Find(name).GetComponent<T>();
    static (float, float) PanelAt() => (Find("Panel").transform.position.x, Find("Panel").transform.position.y);
    /// <summary>
    /// The stub colours every vertex white, 255 in each channel, so a red below 255 at a
    /// character's first vertex means its colour was changed.
    /// </summary>
    static bool Coloured(TMP_TextInfo info, int character) => info.meshInfo[0].colors32[info.characterInfo[character].vertexIndex].r < 255;

    static void Run(float seconds)
    {
        // About seconds × 60 frames; the summed float step may add one more.
        for (float time = 0; time < seconds; time += 1 / 60f)
        {
            Player.Frame(1 / 60f);
        }
    }

    static void MoveMouse(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        // One frame after each move lets Update read the new pointer.
        Player.Frame(1 / 60f);
    }

    [Fact]
    public void ModelCastsAndReceivesNoShadows()
    {
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, Find<Renderer>("Model").shadowCastingMode);
        Assert.False(Find<Renderer>("Model").receiveShadows);
    }

    [Fact]
    public void HandleSelectsAndHoversItsDimension()
    {
        DimensionHandler handle = Find<DimensionHandler>("Handle");
        DimensionScript dimension = Find<DimensionScript>("Dimension");
        handle.Select();
        handle.Hover();
        Assert.Same(handle.gameObject, Find<PanScript>("Pan").InteractingObj);
        Assert.True(Find<PlotTool>("Plot").PlotInteractOverride && dimension.isSelected && dimension.isHovered);
        handle.Deselect();
        handle.HoverExit();
        Assert.Null(Find<PanScript>("Pan").InteractingObj);
        Assert.False(Find<PlotTool>("Plot").PlotInteractOverride || dimension.isSelected || dimension.isHovered);
    }

    [Fact]
    public void DeselectLeavesAnotherObjectsClaim()
    {
        Find<DimensionHandler>("Handle").Select();
        Find<PanScript>("Pan").InteractingObj = Find("Model");
        Find<DimensionHandler>("Handle").Deselect();
        Assert.Same(Find("Model"), Find<PanScript>("Pan").InteractingObj);
    }

    [Fact]
    public void DraggedPanelKeepsItsGrabPointUnderTheMouseInsideTheArea()
    {
        // Grabbing at (320, 310) on the panel centred at (300, 300) keeps the offset (-20, -10),
        // so the mouse at (420, 410) puts the centre at (400, 400).
        MoveMouse(320, 310);
        Find<DragScript>("Panel").Drag();
        MoveMouse(420, 410);
        Assert.Equal((400f, 400f), PanelAt());
        // The centre would be (1980, -60); held inside Area, x 100 to 900 and y 100 to 700, it
        // becomes (900, 100).
        MoveMouse(2000, -50);
        Assert.Equal((900f, 100f), PanelAt());
        Find<DragScript>("Panel").Drop();
        MoveMouse(500, 500);
        Assert.Equal((900f, 100f), PanelAt());
    }

    [Fact]
    public void DragWithTheMouseOutsideThePanelStartsNoDrag()
    {
        // (150, 150) lies outside the panel, which spans x 200 to 400 and y 250 to 350.
        MoveMouse(150, 150);
        Find<DragScript>("Panel").Drag();
        MoveMouse(200, 200);
        Assert.Equal((300f, 300f), PanelAt());
    }

    [Fact]
    public void SavedNoticeShowsTheNameForTwoSeconds()
    {
        Find<DrawingSavedPrompt>("SavedPrompt").InitPrompt("plan");
        Assert.Equal("'plan' Saved Successfully", Find<TextMeshProUGUI>("PromptText").text);
        // At 1.9 s the prompt still shows; 0.2 s more passes the two seconds.
        Run(1.9f);
        Assert.True(Find("Prompt").activeSelf);
        Run(0.2f);
        Assert.False(Find("Prompt").activeSelf);
    }

    [Fact]
    public void WindowStartsFullScreenAndSwitchesModes()
    {
        FullScreenScript window = Find<FullScreenScript>("Window");
        // The first frame made the window full screen at Display.main's 1920x1080; leaving full
        // screen returns to the 800x600 set above.
        Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow, true), (Screen.width, Screen.height, Screen.fullScreenMode, window.Minimise.activeSelf));
        window.ExitFullScreenMode();
        Assert.Equal((800, 600, FullScreenMode.Windowed, true), (Screen.width, Screen.height, Screen.fullScreenMode, window.Maximise.activeSelf));
        window.SetFullScreenMode();
        Assert.Equal((FullScreenMode.MaximizedWindow, true), (Screen.fullScreenMode, window.Minimise.activeSelf));
    }

    [Fact]
    public void TitleCharactersChangeColourOneAfterAnotherAndSpacesStay()
    {
        TMP_TextInfo info = Find<TextMeshProUGUI>("Title").textInfo;
        Run(0.1f);
        // After 0.1 s the first character has changed but the last, 'n' at index 9, has not; after
        // 0.6 s every character has changed except the space at index 5.
        Assert.True(Coloured(info, 0) && !Coloured(info, 9));
        Run(0.5f);
        Assert.Equal("Drain Plan".Select(c => c != ' '), Enumerable.Range(0, 10).Select(i => Coloured(info, i)));
    }

    [Fact]
    public void CyclerOnAnEmptyTextWaitsUntilATextIsSet()
    {
        // Rebuilding without a frame means the new cycler's Awake and Start first run inside Run,
        // when the text is already empty.
        Scenes.Build("drawing");
        Find<TextMeshProUGUI>("Title").text = "";
        Run(0.5f);
        Find<TextMeshProUGUI>("Title").text = "ab";
        Run(0.3f);
        Assert.True(Coloured(Find<TextMeshProUGUI>("Title").textInfo, 1));
    }
}
