/*
 * Sends the camera's output into a 256×256 render texture. After each render, it copies the pixels
 * into an RGB24 texture and hands the raw bytes to the CommunicationManager as the latest frame.
 */
using UnityEngine;

public class ScreenshotManager : MonoBehaviour
{
    public int resolution;
    public RenderTexture rendTexture;
    public Texture2D dataTexture;
    public Camera sourceCamera;

    public CommunicationManager communicationManager;


    private void Awake()
    {
        rendTexture = new RenderTexture(new RenderTextureDescriptor(256, 256, RenderTextureFormat.RGB565));
        dataTexture = new Texture2D(rendTexture.width, rendTexture.height, TextureFormat.RGB24, false);
        sourceCamera.targetTexture = rendTexture;
        // ReadPixels reads from the active render texture, so this one is made active once here.
        RenderTexture.active = rendTexture;
    }

    private void OnPostRender()
    {
        GrabScreenshot();
    }

    public void GrabScreenshot()
    {
        dataTexture.ReadPixels(new Rect(0, 0, rendTexture.width, rendTexture.height), 0, 0);
        dataTexture.Apply();

        communicationManager.capturedBytes = dataTexture.GetRawTextureData();
    }
}
