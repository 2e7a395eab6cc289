/*
 * An empty behaviour that the drawing scene adds to its Cursor object.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
}
