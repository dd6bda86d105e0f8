// A stand-in for the central service: it keeps the pose that it is given and shares a stand-in texture.
using Test.Math;
using Test.Service;
using Thrift.Server;
using Thrift.Transport.Server;

public class TestServer(int width, int height) : TestService.IAsync
{
    public Pose? Pose;
    private readonly nint texture = Direct3D11.Create();

    // ServeAsync blocks until stopped, so it gets a thread of its own.
    public static TestServer Start(int width, int height)
    {
        TestServer service = new(width, height);
        TNamedPipeServerTransport transport = new("CENTRAL_SERVICE", new(), NamedPipeServerFlags.None, 1);
        TThreadPoolAsyncServer server = new(new TestService.AsyncProcessor(service), transport, null);
        new Thread(() => server.ServeAsync(default).Wait()) { IsBackground = true }.Start();
        return service;
    }

    public Task<SharedTex> Initialize(Pose pose, CancellationToken cancellationToken)
    {
        Console.WriteLine($"Initialize: {pose}");
        Pose = pose;
        return Task.FromResult(new SharedTex(width, height, 28, texture));
    }

    public Task<Pose> Synchronize(CancellationToken cancellationToken)
    {
        Console.WriteLine($"Synchronize: {Pose}");
        return Task.FromResult(Pose!);
    }
}
