// Stand-in for the outside socket library SocketLib, which is not in the repository: only the
// members the update client and the update server stand-in call, on .NET's sockets.
namespace SocketLib.Delegate
{
    public delegate void ConnectionHandler(bool isConnected);

    public delegate void ServerDataPacketInputHandler(byte[] packet);

    public delegate void ClientMessageHandler(string message);

    public delegate void DisconnectHandler();
}

namespace SocketLib.Compression
{
    using System.IO;
    using System.IO.Compression;

    public static class Deflate
    {
        public static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var deflate = new DeflateStream(output, CompressionMode.Compress))
                {
                    deflate.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (var input = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
