/*
 * Holds connection settings in one static, mutable instance that clients read when they build a
 * transport. Each enum has a single member, so a field left unset already holds that choice.
 */
namespace Thrift.Configuration;

public enum ServerType { Threaded }

public enum ServerPriority { RealTime }

public enum TransportType { NamedPipe }

public enum ProtocolType { Binary }

// Clients name the hub's handler only by its type.
public class ConnectionConfigRequestHandler;

public class CentralConnectionConfig
{
    public static CentralConnectionConfig config = new();

    public bool IsCentralHub;
    public string Address = "";
    public string? CentralHubHandlerType;
    public ServerType ServerType;
    public ServerPriority ServerPriority;
    public TransportType TransportType;
    public ProtocolType ProtocolType;
    public int ServerTimeout, ClientTimeout;
}
