using UnityEngine;

public class SetResolution : MonoBehaviour
{
    public Vector2Int targetResolution;

    // Start is called before the first frame update
    void Start()
    {
        // Caps the frame rate at 60 and applies the inspector resolution in windowed mode.
        Application.targetFrameRate = 60;
        Screen.SetResolution(targetResolution.x, targetResolution.y, false);
    }
}
