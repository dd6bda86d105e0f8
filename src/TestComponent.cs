/*
 * A Unity component that sends the scene camera's pose to a remote test service over Thrift and
 * gets back a description of a shared GPU texture. Start builds a "GhostCamera" that renders into
 * a RenderTexture, and wraps the server's shared D3D11 texture handle as an external Unity texture
 * through SharpDX. Each Update asks the server for a pose, moves the ghost camera to it and copies
 * its rendered image into the shared texture. When a call to the server fails, the component
 * releases what it created and destroys its own GameObject.
 */
using System;
using Thrift.Configuration;
using Thrift.Unity;
using UnityEngine;
using TestServiceClient = Test.Service.TestService.Client;

public class TestComponent : MonoBehaviour
{
    private GameObject? ghost;
    private Camera? ghostCam;
    private RenderTexture? ghostRenderTexture;

    private void Start()
    {
        // The connection config is assigned before the first UnityThriftClient.Get call in this
        // method.
        CentralConnectionConfig.config = new()
        {
            IsCentralHub = false,
            Address = "CENTRAL_SERVICE",
            CentralHubHandlerType = typeof(ConnectionConfigRequestHandler).AssemblyQualifiedName,
            ServerType = ServerType.Threaded,
            ServerPriority = ServerPriority.RealTime,
            TransportType = TransportType.NamedPipe,
            ProtocolType = ProtocolType.Binary,
            ServerTimeout = 10000,
            ClientTimeout = 1000,
        };

        Transform? camera = null;
        // The main camera is preferred; otherwise any camera in the scene is used.
        if (Camera.main != null)
        {
            camera = Camera.main.transform;
        }
        else
        {
            Camera? anyCamera = FindObjectOfType<Camera>();
            if (anyCamera != null)
            {
                camera = anyCamera.transform;
            }
        }

        if (camera != null)
        {
            Test.Math.Vector3 position = new(
                camera.position.x,
                camera.position.y,
                camera.position.z
            );
            // Test.Math.Quaternion takes w first, while the Unity Quaternion built further down
            // takes x, y, z, then w.
            Test.Math.Quaternion rotation = new(
                camera.rotation.w,
                camera.rotation.x,
                camera.rotation.y,
                camera.rotation.z
            );

            Test.Math.Pose pose = new(
                position,
                rotation
            );

            // The || short-circuits, so sharedTex is checked only when TryInitialize succeeded. A
            // zero width, height, format or handle counts as a failure, and the component removes
            // itself.
            if (!UnityThriftClient.Get<TestServiceClient>().TryInitialize(pose, out Test.Service.SharedTex sharedTex) ||
                sharedTex.Width == 0 || sharedTex.Height == 0 || sharedTex.Format == 0 || sharedTex.Handle == 0)
            {
                Debug.LogError("No valid return from server!");
                Destroy(gameObject);
                return;
            }

            ghost = new GameObject("GhostCamera");

            // The ghost starts at the pose just sent. Its components are cast back to float for
            // Unity.
            ghost.transform.position = new Vector3(
                (float)pose.Position.X,
                (float)pose.Position.Y,
                (float)pose.Position.Z
            );
            ghost.transform.rotation = new Quaternion(
                (float)pose.Rotation.X,
                (float)pose.Rotation.Y,
                (float)pose.Rotation.Z,
                (float)pose.Rotation.W
            );
            ghostCam = ghost.AddComponent<Camera>();

            // No depth buffer is requested (0 bits). The size matches the shared texture, so the
            // CopyTexture call in Update copies between textures of equal dimensions.
            ghostRenderTexture = new RenderTexture(
                sharedTex.Width, sharedTex.Height,
                0,
                RenderTextureFormat.ARGB32,
                RenderTextureReadWrite.Default
            );
            ghostCam.forceIntoRenderTexture = true;
            ghostCam.targetTexture = ghostRenderTexture;

            // This 2x2 texture exists only to borrow Unity's native D3D11 texture, whose device
            // opens the shared handle below.
            Texture2D temp = new(2, 2);

            // Wraps Unity's native pointer for the temp texture so that its D3D11 device can be
            // reached.
            SharpDX.Direct3D11.Texture2D primary = new(temp.GetNativeTexturePtr());
            {
                using SharpDX.Direct3D11.Device device = primary.Device;
                IntPtr sharedHandle = new(sharedTex.Handle);

                // The shared handle is opened on Unity's own device, so Unity can use the
                // resulting texture directly.
                ghostDX = device.OpenSharedResource<SharpDX.Direct3D11.Texture2D>(sharedHandle);
                ghostSRV = new(device, ghostDX);
                // The external texture is built on the shader resource view's native pointer, so
                // it points at the server's shared texture.
                ghostTex = Texture2D.CreateExternalTexture(
                    sharedTex.Width, sharedTex.Height,
                    TextureFormat.ARGB32,
                    mipChain: false,
                    linear: false,
                    ghostSRV.NativePointer
                );
            }
            Destroy(temp);
        }
        else
        {
            Debug.LogError("Cannot find a camera in the scene!");
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        // A successful sync moves the ghost camera and pushes its last render to the server. A
        // failed sync tears everything down.
        if (UnityThriftClient.Get<TestServiceClient>().TrySynchronize(out Test.Math.Pose pose)) {
            if (ghost != null)
            {
                ghost.transform.position = new Vector3(
                    (float)pose.Position.X,
                    (float)pose.Position.Y,
                    (float)pose.Position.Z
                );
                ghost.transform.rotation = new Quaternion(
                    (float)pose.Rotation.X,
                    (float)pose.Rotation.Y,
                    (float)pose.Rotation.Z,
                    (float)pose.Rotation.W
                );
            }
            if (ghostRenderTexture != null && ghostTex != null)
            {
                Graphics.CopyTexture(ghostRenderTexture, ghostTex);
            }
        } else {
            Debug.LogError("No valid return from server!");
            Destroy(ghostRenderTexture);
            ghostRenderTexture = null;
            Destroy(ghost);
            ghost = null;
            ghostCam = null;
            // The view is disposed before the texture it was created from.
            ghostSRV?.Dispose();
            ghostSRV = null;
            ghostDX?.Dispose();
            ghostDX = null;
            Destroy(ghostTex);
            ghostTex = null;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// These fields are assigned only in Start's camera branch, so Update checks ghostTex for null
    /// before copying.
    /// </summary>
    private SharpDX.Direct3D11.ShaderResourceView? ghostSRV;
    private SharpDX.Direct3D11.Texture2D? ghostDX;
    private Texture2D? ghostTex;
}
