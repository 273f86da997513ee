using System.Net.Sockets;

namespace Talrilia.EllaRix.Marshaling
{
  /// <summary>
  /// Describes the communication mode this marshaling component can operate in
  /// </summary>
  public enum RPCCommsMode
  {
    /// <summary>
    /// Utilization of Microsoft's Winsock implementation TCP/IP protocol
    /// </summary>
    TCPIP
  }
}
