using UnityEngine;

/// <summary>
/// Keeps a dimension's selected and hovered state; DimensionHandler forwards to it from a child.
/// </summary>
public class DimensionScript : MonoBehaviour
{
    public bool isSelected;
    public bool isHovered;

    public void Select()
    {
        isSelected = true;
    }
    public void Deselect()
    {
        isSelected = false;
    }

    public void Hover()
    {
        isHovered = true;
    }
    public void HoverExit()
    {
        isHovered = false;
    }
}
