// Stands in for the Unity engine, which can't be had here: its clock, window, input, cameras and textures. Nothing renders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 480;

        /// <summary>
        /// Width and height change at once here; Unity applies a new resolution only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    // the host sets these for the coming frame
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int buttonDown = -1;
        public static int buttonUp = -1;

        public static bool GetMouseButtonDown(int button) { return button == buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == buttonUp; }
    }

    // a pinhole at its transform, looking along its forward
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get {
                for (int i = GameObject.scene.Count - 1; i >= 0; i--) {
                    Camera camera = GameObject.scene[i].GetComponent<Camera>();
                    // Any camera with the tag counts, enabled or not, and the one made last wins;
                    // Unity returns the first enabled camera tagged MainCamera.
                    if (camera != null && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        float PixelWidth() { return targetTexture != null ? targetTexture.width : Screen.width; }
        float PixelHeight() { return targetTexture != null ? targetTexture.height : Screen.height; }
        float TanHalfFov() { return (float)Math.Tan(fieldOfView * Math.PI / 360); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * TanHalfFov();
            float halfWidth = halfHeight * PixelWidth() / PixelHeight();
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = TanHalfFov();
            Vector3 local = new Vector3((pos.x / PixelWidth() * 2 - 1) * tan * PixelWidth() / PixelHeight(), (pos.y / PixelHeight() * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public enum RenderTextureFormat { RGB565 }

    public enum TextureFormat { RGB24 }

    public struct RenderTextureDescriptor
    {
        public int width, height;

        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture
    {
        public static RenderTexture active;
        public int width, height;

        public RenderTexture(RenderTextureDescriptor desc)
        {
            width = desc.width;
            height = desc.height;
        }
    }

    public class Texture2D
    {
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            pixels = new byte[width * height * 3];
        }

        // nothing renders, so the active RenderTexture is blank and so are these pixels
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] GetRawTextureData() { return (byte[])pixels.Clone(); }
    }
}
