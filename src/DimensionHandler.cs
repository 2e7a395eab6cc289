/*
 * Forwards select, deselect and hover events from a child object to the DimensionScript on its
 * parent. Selecting also makes this object the pan script's interacting object and turns on the
 * plot tool's interaction override, and deselecting undoes both.
 */
using UnityEngine;

public class DimensionHandler : MonoBehaviour
{
    DimensionScript dimensionScript;
    PanScript panScript;
    PlotTool plotTool;
    // Start is called before the first frame update
    public void Start()
    {
        // A parent carrying DimensionScript is required, and the event methods assume Start has
        // already run.
        dimensionScript = transform.parent.GetComponent<DimensionScript>();
        panScript = FindFirstObjectByType<PanScript>();
        plotTool = FindFirstObjectByType<PlotTool>();
    }

    public void Select()
    {
        panScript.InteractingObj = gameObject;
        plotTool.PlotInteractOverride = true;
        dimensionScript.Select();
    }
    public void Deselect()
    {
        // The interacting object is cleared only if it is still this one, so a claim made by
        // another object is kept.
        if (panScript.InteractingObj == gameObject)
        {
            panScript.InteractingObj = null;
        }
        plotTool.PlotInteractOverride = false;
        dimensionScript.Deselect();
    }

    public void Hover()
    {
        dimensionScript.Hover();
    }
    public void HoverExit()
    {
        dimensionScript.HoverExit();
    }
}
