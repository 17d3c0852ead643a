// TEMP until engine branch lands
namespace UnityEngine { public struct Vector3 { public float x, y, z; public Vector3(float a, float b, float c) { x = a; y = b; z = c; } } public struct Color { } public static class Time { public static float deltaTime; } public class HideInInspector : System.Attribute { } public static class Application { public static string streamingAssetsPath => System.IO.Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets"); } }
namespace UnityEngine.UI { class _T { } }
namespace UnityEngine.Events { class _T { } }
namespace DG.Tweening { class _T { } }
namespace Vectrosity { public class VectorLine { } }
public class DoNotObfuscateNGUIAttribute : System.Attribute { }
