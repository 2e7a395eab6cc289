using UnityEngine;

public class PanScript : MonoBehaviour
{
    // The object that holds the pointer, so panning leaves it alone.
    public GameObject InteractingObj;
}
