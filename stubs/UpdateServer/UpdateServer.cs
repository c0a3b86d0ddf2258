// Stand-in for the update server, which cannot be had: a small console server that serves the
// files of a folder, answering each request the update client (AutoUpdateClientLib) sends,
// everything computed from the folder's files at the time of the request.
//
//     mono UpdateServer.exe <folder> <port>
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SocketLib.Compression;
using SocketLib.Share;
using SocketPackageLib;

namespace UpdateServer
{
    public class Server
    {
        private const int PartSize = 4096;
        private readonly string folder;
        private readonly TcpListener listener;
        private long lastKey;

        public Server(string folder, int port)
        {
            this.folder = Path.GetFullPath(folder);
            listener = new TcpListener(IPAddress.Any, port);
        }

        /// <summary>
        /// The port it listens on, chosen by the system when 0 was given.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            var server = new Server(args[0], int.Parse(args[1]));
            server.Start();
            Console.WriteLine("Serving " + server.folder + " on port " + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                    // Stopped.
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        /// <summary>
        /// Each file under the folder, its path relative to it with Windows separators, as the
        /// client joins paths.
        /// </summary>
        private List<UpdateFile> Files()
        {
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(path => new UpdateFile
            {
                FileFullname = path.Substring(folder.Length + 1).Replace(Path.DirectorySeparatorChar, '\\'),
                // The client's own checksum and length, so that unchanged files compare equal.
                FileCheckNum = AutoUpdateClientLib.Tools.GetMD5CheckNum(path),
                FileLength = AutoUpdateClientLib.Tools.GetFileLength(path),
                FileVersion = FileVersionInfo.GetVersionInfo(path).FileVersion ?? ""
            }).ToList();
        }

        private void Serve(TcpClient client)
        {
            var transfers = new Dictionary<long, string>();
            var stream = client.GetStream();
            var packets = new ZYNetBufferReadStreamV2(PartSize * 100);
            Action<byte[]> send = data => stream.Write(data, 0, data.Length);
            var block = new byte[PartSize];
            try
            {
                int count;
                while ((count = stream.Read(block, 0, block.Length)) > 0)
                {
                    packets.Write(block.Take(count).ToArray());
                    byte[] packet;
                    while (packets.Read(out packet))
                    {
                        Answer(new ReadBytesV2(packet, Deflate.Decompress), transfers, send);
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            client.Close();
        }

        private void Answer(ReadBytesV2 request, Dictionary<long, string> transfers, Action<byte[]> send)
        {
            int length, command;
            long key;
            if (!request.ReadInt32(out length) || !request.ReadInt32(out command))
            {
                return;
            }
            switch ((SocketPackage)command)
            {
                case SocketPackage.IsNeedUpdate:
                    send(BufferFormatV2.FormatFCA(new CheckIsNeedUpdate { UpdateFileList = Files() }, Deflate.Compress));
                    break;
                case SocketPackage.GetUpdateFilePackage:
                    send(BufferFormatV2.FormatFCA(new UpdateFilePackage { UpdateFileList = Files() }, Deflate.Compress));
                    break;
                case SocketPackage.RequestDownLoadFile:
                    RequestDownLoadFile asked;
                    if (!request.ReadObject(out asked))
                    {
                        return;
                    }
                    var file = Files().FirstOrDefault(f => f.FileFullname == asked.FullName);
                    var answer = new RequestDownLoadFile { FullName = asked.FullName };
                    if (file == null)
                    {
                        answer.Msg = "没有这个文件：" + asked.FullName;
                    }
                    else
                    {
                        answer.IsSuccess = true;
                        answer.DownKey = Interlocked.Increment(ref lastKey);
                        answer.Size = file.FileLength;
                        transfers[answer.DownKey] = Path.Combine(folder, file.FileFullname.Replace('\\', Path.DirectorySeparatorChar));
                    }
                    send(BufferFormatV2.FormatFCA(answer, Deflate.Compress));
                    break;
                case SocketPackage.DownFileStart:
                    // Every part, then the end of the file.
                    if (request.ReadInt64(out key))
                    {
                        Read(transfers, key, send, content =>
                        {
                            for (long start = 0; start < content.Length; start += PartSize)
                            {
                                var part = content.Skip((int)start).Take(PartSize).ToArray();
                                var format = new BufferFormatV2((int)SocketPackage.DownFileStart);
                                format.AddItem(key);
                                format.AddItem(start);
                                format.AddItem(start + part.Length - 1);
                                format.AddItem(part);
                                send(format.Finish());
                            }
                            var end = new BufferFormatV2((int)SocketPackage.DownFileEndPos);
                            end.AddItem(key);
                            send(end.Finish());
                        });
                    }
                    break;
                case SocketPackage.DownFileStartPos:
                    // One part again.
                    long from;
                    int size;
                    if (request.ReadInt64(out key) && request.ReadInt64(out from) && request.ReadInt32(out size))
                    {
                        Read(transfers, key, send, content =>
                        {
                            var format = new BufferFormatV2((int)SocketPackage.DownFileStartPos);
                            format.AddItem(key);
                            format.AddItem(from);
                            format.AddItem(content.Skip((int)from).Take(size).ToArray());
                            send(format.Finish());
                        });
                    }
                    break;
                case SocketPackage.DownFileEndPos:
                    if (request.ReadInt64(out key))
                    {
                        transfers.Remove(key);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hands the content of a transfer's file on, or says by MessageBack that it cannot.
        /// </summary>
        private static void Read(Dictionary<long, string> transfers, long key, Action<byte[]> send, Action<byte[]> use)
        {
            string path;
            byte[] content = null;
            string message = "没有这个下载";
            if (transfers.TryGetValue(key, out path))
            {
                try
                {
                    content = File.ReadAllBytes(path);
                }
                catch (IOException e)
                {
                    message = e.Message;
                }
            }
            if (content == null)
            {
                var back = new BufferFormatV2((int)SocketPackage.MessageBack);
                back.AddItem(key);
                back.AddItem(message);
                send(back.Finish());
                return;
            }
            use(content);
        }
    }
}
