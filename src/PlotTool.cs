using UnityEngine;

public class PlotTool : MonoBehaviour
{
    // Set while another tool handles the pointer instead of plotting.
    public bool PlotInteractOverride;
}
