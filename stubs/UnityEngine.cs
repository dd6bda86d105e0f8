// A stand-in for the Unity engine: nothing renders, and CopyTexture counts an update of its destination.
namespace UnityEngine;

public class Object
{
    protected static readonly List<Object> live = new();

    public Object() => live.Add(this);

    public static implicit operator bool(Object? instance) => instance != null && live.Contains(instance);

    /// <summary>
    /// Removal takes effect at once in this stub, unlike Unity, which delays Destroy until after
    /// the current Update loop; destroying a GameObject also drops its components here.
    /// </summary>
    public static void Destroy(Object? instance)
        => live.RemoveAll(item => item == instance || item is Component component && component.gameObject == instance);

    public static T? FindObjectOfType<T>() where T : Object => live.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject = null!;

    public Transform transform => gameObject.transform;
}

public class MonoBehaviour : Component;

public class GameObject : Object
{
    public string tag = "Untagged";
    public readonly Transform transform = new();

    /// <summary>
    /// The name is ignored in this stub, unlike Unity, which sets the object's name.
    /// </summary>
    public GameObject(string name)
    {
    }

    public T AddComponent<T>() where T : Component, new() => new() { gameObject = this };
}

public class Transform
{
    public Vector3 position;
    public Quaternion rotation;
}

public class Camera : Component
{
    public bool forceIntoRenderTexture;
    public RenderTexture? targetTexture;

    public static Camera? main => live.OfType<Camera>().FirstOrDefault(camera => camera.gameObject.tag == "MainCamera");
}

public class Texture : Object
{
    public uint updateCount;
}

public class Texture2D : Texture
{
    private readonly nint nativeTexture;

    public Texture2D(int width, int height) => nativeTexture = Direct3D11.Create();

    private Texture2D(nint nativeTexture) => this.nativeTexture = nativeTexture;

    public nint GetNativeTexturePtr() => nativeTexture;

    public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipChain, bool linear, nint nativeTex)
        => new(nativeTex);
}

public class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
    {
    }
}

public enum TextureFormat { ARGB32 }

public enum RenderTextureFormat { ARGB32 }

public enum RenderTextureReadWrite { Default }

public static class Graphics
{
    public static void CopyTexture(Texture source, Texture destination) => destination.updateCount++;
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public record struct Vector3(float x, float y, float z);

public record struct Quaternion(float x, float y, float z, float w);
