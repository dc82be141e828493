/*
 * Declares the RpcMail service's ISync and Iface interfaces, both with no members.
 */
namespace RPC.UTIL
{
  public partial class RpcMail {
    public interface ISync {
    }

    public interface Iface : ISync {
    }
  }
}
