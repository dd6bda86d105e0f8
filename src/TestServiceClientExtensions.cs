/*
 * Wraps each service call so that it blocks: TryCall opens the transport, waits for the reply and
 * turns any exception into false.
 */
using Test.Math;
using Test.Service;

// Blocking calls that connect if needed and answer false on any failure.
public static class TestServiceClientExtensions
{
    public static bool TryInitialize(this TestService.Client client, Pose pose, out SharedTex sharedTex)
        => TryCall(client, () => client.Initialize(pose), out sharedTex);

    public static bool TrySynchronize(this TestService.Client client, out Pose pose)
        => TryCall(client, () => client.Synchronize(), out pose);

    private static bool TryCall<T>(TestService.Client client, Func<Task<T>> call, out T result)
    {
        try
        {
            client.OpenTransportAsync().Wait();
            result = call().Result;
            return true;
        }
        catch
        {
            // On failure the out value is default, so callers should read it only after a true
            // return.
            result = default!;
            return false;
        }
    }
}
