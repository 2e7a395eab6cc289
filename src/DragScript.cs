/*
 * Lets a UI element be dragged with the mouse while its position stays clamped inside the screen
 * rectangle of the Area element. Drag begins only when the cursor is over the element, and Update
 * then moves the element each frame by the stored offset between cursor and object. Both
 * rectangles and the offset are recomputed whenever either RectTransform reports a change.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragScript : MonoBehaviour
{
    public bool isDragging;
    private CursorManager cursorManager;

    public GameObject Area;
    private Rect thisBounds;
    private Rect areaBounds;
    private RectTransform thisRectTransform;
    private RectTransform areaRectTransform;

    private Vector3 mousePos;
    private Vector3 offset;
    private Vector2 thisOffset;

    // Start is called before the first frame update
    public void Start()
    {
        areaRectTransform = Area.GetComponent<RectTransform>();
        thisRectTransform = GetComponent<RectTransform>();

        CalculateBounds();

        // Forces a bounds refresh on the first Update.
        areaRectTransform.hasChanged = true;
    }

    public void Drag()
    {
        CalculateBounds();
        // mousePos holds the cursor from the last Update, so this test uses the previous frame's
        // position.
        if (thisBounds.Contains(mousePos))
        {
            cursorManager = FindFirstObjectByType<CursorManager>();
            isDragging = true;
        }
    }
    public void Drop()
    {
        cursorManager = FindFirstObjectByType<CursorManager>();
        isDragging = false;
    }

    public void Update()
    {
        mousePos = Input.mousePosition;
        if (isDragging)
        {
            Vector3 newPosition = mousePos + offset;

            // The element's pivot is what gets clamped, not its edges, so part of the element can
            // extend past the Area.
            newPosition.x = Mathf.Clamp(newPosition.x, areaBounds.xMin, areaBounds.xMax);
            newPosition.y = Mathf.Clamp(newPosition.y, areaBounds.yMin, areaBounds.yMax);

            gameObject.transform.position = newPosition;
        }
        if (areaRectTransform.hasChanged || thisRectTransform.hasChanged)
        {
            CalculateBounds();

            areaRectTransform.hasChanged = false;
            thisRectTransform.hasChanged = false;
        }

    }

    private void CalculateBounds()
    {
        thisBounds = GetWorldBounds(thisRectTransform);
        areaBounds = GetWorldBounds(areaRectTransform);
        // The offset is frozen while dragging, so the grab point under the cursor stays fixed; for
        // example, object at (300,200) and mouse at (310,205) give an offset of (-10,-5).
        if (!isDragging) offset = gameObject.transform.position - mousePos;
    }
    private Rect GetWorldBounds(RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        // corners[0] is bottom-left and corners[2] is top-right, and a null camera maps world to
        // screen points as an overlay canvas does.
        Vector2 screenMin = RectTransformUtility.WorldToScreenPoint(null, corners[0]);
        Vector2 screenMax = RectTransformUtility.WorldToScreenPoint(null, corners[2]);

        return new Rect(screenMin.x, screenMin.y, screenMax.x - screenMin.x, screenMax.y - screenMin.y);
    }
}
