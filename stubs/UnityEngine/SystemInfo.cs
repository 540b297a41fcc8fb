// Stand-in for UnityEngine.SystemInfo (Unity engine): fixed plain values of a desktop PC, so runs
// are repeatable; on the Android platform (Application) it has the accelerometer of a phone.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef01234567"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Generic graphics"; } }
        public static string graphicsDeviceVendor { get { return "Generic"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "OpenGL 2.1"; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static int maxTextureSize { get { return 4096; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static string operatingSystem { get { return "Windows 7"; } }
        public static int processorCount { get { return 2; } }
        public static string processorType { get { return "x86"; } }
        public static int supportedRenderTargetCount { get { return 4; } }
        public static bool supports3DTextures { get { return true; } }
        public static bool supportsAccelerometer { get { return Application.platform == RuntimePlatform.Android; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsStencil { get { return true; } }
        public static bool supportsVertexPrograms { get { return true; } }
        public static bool supportsVibration { get { return false; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    /// <summary>
    /// Only Desktop is declared. Unity's DeviceType also has Unknown, Handheld and Console, with
    /// Desktop at the same value 3.
    /// </summary>
    public enum DeviceType
    {
        Desktop = 3
    }

    /// <summary>
    /// Only Full is declared. Unity's NPOTSupport also has None and Restricted, with Full at the
    /// same value 2.
    /// </summary>
    public enum NPOTSupport
    {
        Full = 2
    }
}
