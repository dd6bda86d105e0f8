using System.Reflection;
using Test.Math;
using UnityEngine;
using Xunit;

// One service stand-in and one main camera serve every test, as they share one pipe.
public class TestComponentTests
{
    private static readonly TestServer server = TestServer.Start(256, 128);
    private readonly TestComponent component = new GameObject("Test").AddComponent<TestComponent>();

    static TestComponentTests()
    {
        GameObject camera = new("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().transform.rotation = new(0.5f, 0.25f, 0.125f, 0.75f);
    }

    [Fact]
    public void StartSendsThePoseAndUpdateFollowsTheService()
    {
        Call("Start");
        // The camera's Unity rotation (x 0.5, y 0.25, z 0.125, w 0.75) is expected in the service
        // pose as (0.75, 0.5, 0.25, 0.125), with w moved to the front.
        Assert.Equal(new Pose(new(0, 0, 0), new(0.75, 0.5, 0.25, 0.125)), server.Pose);
        Transform ghost = Field<GameObject>("ghost").transform;
        Assert.Equal(new(0.5f, 0.25f, 0.125f, 0.75f), ghost.rotation);

        server.Pose = new(new(4, 5, 6), new(0.5, 0.125, 0.25, 0.75));
        Call("Update");
        Assert.Equal(new(4, 5, 6), ghost.position);
        // The reverse holds on the way back: the service's (0.5, 0.125, 0.25, 0.75) becomes
        // Unity's (0.125, 0.25, 0.75, 0.5).
        Assert.Equal(new(0.125f, 0.25f, 0.75f, 0.5f), ghost.rotation);
        Assert.Equal(1u, Field<Texture>("ghostTex").updateCount);
    }

    [Fact]
    public void AFailedSyncRemovesGhostViewAndComponent()
    {
        Call("Start");
        GameObject ghost = Field<GameObject>("ghost");
        SharpDX.DisposeBase view = Field<SharpDX.DisposeBase>("ghostSRV");

        server.Pose = null;
        Call("Update");
        // The implicit bool of a destroyed object is false, so this checks that both were
        // destroyed.
        Assert.False(ghost || component);
        Assert.True(view.IsDisposed);
    }

    private void Call(string method)
        => typeof(TestComponent).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(component, null);

    private T Field<T>(string name)
        => (T)typeof(TestComponent).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(component)!;
}
