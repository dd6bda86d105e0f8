/*
 * Caches one Thrift client per client type. Each is built on first request over a named pipe with
 * the binary protocol, using the address and client timeout in CentralConnectionConfig.config at
 * that moment.
 */
using Thrift.Configuration;
using Thrift.Protocol;
using Thrift.Transport.Client;

namespace Thrift.Unity;

public static class UnityThriftClient
{
    private static readonly Dictionary<Type, TBaseClient> clients = new();

    public static T Get<T>() where T : TBaseClient
    {
        if (!clients.TryGetValue(typeof(T), out TBaseClient? client))
        {
            CentralConnectionConfig config = CentralConnectionConfig.config;
            TNamedPipeTransport transport = new(config.Address, new(), config.ClientTimeout);
            clients[typeof(T)] = client = (T)Activator.CreateInstance(typeof(T), new TBinaryProtocol(transport))!;
        }
        return (T)client;
    }
}
