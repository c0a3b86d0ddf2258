/*
 * Drives a socket-based update session. It connects to an update server and compares the server's
 * file list with a package list saved locally as XML. It downloads changed and new files chunk by
 * chunk into a temporary folder, then installs them and deletes files the server no longer lists.
 * Incoming frames are decoded in client_ServerDataPacketInput, which steps a download state held
 * in fields: the current request, its open FileStream, the FilePart list and the index into
 * needDownLoadFile. CheckReLoad either asks for the next missing chunk, or closes the file and
 * requests the next one; after the last file it saves the package and calls Setup. Every event is
 * posted through the SynchronizationContext captured in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObjectPersistenceLib;
using SocketLib.Client;
using SocketLib.Compression;
using SocketLib.Delegate;
using SocketLib.Share;
using SocketPackageLib;

namespace AutoUpdateClientLib
{

    /// <summary>
    /// 自动升级客户端
    /// </summary>
    public class UpdateClient
    {

        /// <summary>
        /// 处理UI线程访问操作
        /// </summary>
        private SynchronizationContext synchronizationContext;
        /// <summary>
        /// 客户端配置
        /// </summary>
        Config clientConfig = ObjectPersistence<Config>.LoadFromXML();
        /// <summary>
        /// 客户端文件包
        /// </summary>
        private UpdateFilePackage clientUpdateFilePackage;
        /// <summary>
        /// 需要更新的文件
        /// </summary>
        private List<UpdateFile> needDownLoadFile = new List<UpdateFile>();
        /// <summary>
        /// 需要删除的文件
        /// </summary>
        private List<UpdateFile> needDeleteFile = new List<UpdateFile>();
        /// <summary>
        /// 网络客户端
        /// </summary>
        private SocketClient client;
        /// <summary>
        /// 包大小
        /// </summary>
        private int packageSize = 1024 * 4;
        /// <summary>
        /// 数据流
        /// </summary>
        private ZYNetBufferReadStreamV2 stream;
        /// <summary>
        /// 是否已连接服务器
        /// </summary>
        private bool isConnected;
        /// <summary>
        /// 当前更新的文件
        /// </summary>
        private RequestDownLoadFile currentRequestDownLoadFile;
        /// <summary>
        /// Position in needDownLoadFile of the next file that GetUpdateFile hands out;
        /// DoRequestUpdate resets it to 0 and each finished download moves it on by one.
        /// </summary>
        private int getUpdateFileIndex = 0;
        /// <summary>
        /// 当前打开的写入的文件流
        /// </summary>
        private FileStream currentFileStream;
        /// <summary>
        /// 当前文件更新项
        /// </summary>
        private UpdateFile currentUpdateFile;
        /// <summary>
        /// Chunks of the file being downloaded, built by LoadFilePart from the announced size. A
        /// chunk is marked Checked once its bytes are written, and CheckReLoad finishes the file
        /// only when no chunk is left unchecked.
        /// </summary>
        private List<FilePart> filePartList;
        /// <summary>
        /// 安装时复制失败的临时文件
        /// </summary>
        private List<string> copyFailedFiles = new List<string>();
        /// <summary>
        /// 从服务器接收到数据事件
        /// </summary>
        public event ClientMessageHandler ClientMessage;
        /// <summary>
        /// 从服务器接收到数据事件
        /// </summary>
        protected virtual void OnClientMessage(string message)
        {
            // Post queues the handler on the captured context and returns without waiting for it.
            // synchronizationContext must be non-null, so the instance has to be created on a
            // thread with a current context, such as a Windows Forms UI thread.
            synchronizationContext.Post(obj => { if (ClientMessage != null) ClientMessage(message); }, null);
        }
        /// <summary>
        /// 服务器链接事件
        /// </summary>
        public event ConnectionHandler Connection;
        /// <summary>
        /// 服务器链接事件
        /// </summary>
        protected virtual void OnConnection(bool isConnected)
        {
            synchronizationContext.Post(obj => { if (Connection != null) Connection(isConnected); }, null);
        }

        /// <summary>
        /// 服务器未响应
        /// </summary>
        public event DisconnectHandler Disconnect;
        /// <summary>
        /// 服务器未响应
        /// </summary>
        protected virtual void OnDisconnect()
        {
            synchronizationContext.Post(obj => { if (Disconnect != null) Disconnect(); }, null);
        }

        /// <summary>
        /// 检查是否需要更新事件
        /// </summary>
        public event Action<bool> NeedUpdate;
        /// <summary>
        /// 检查是否需要更新事件
        /// </summary>
        protected virtual void OnIsNeedUpdate(bool isNeedUpdate)
        {
            synchronizationContext.Post(obj => { if (NeedUpdate != null) NeedUpdate(isNeedUpdate); }, null);
        }
        /// <summary>
        /// 收到更新包事件
        /// </summary>
        public event Action<UpdateFilePackage> GetUpdateFilePackage;
        /// <summary>
        /// 收到更新包事件
        /// </summary>
        protected virtual void OnGetUpdateFilePackage(UpdateFilePackage updateFilePackage)
        {
            synchronizationContext.Post(obj => { if (GetUpdateFilePackage != null) GetUpdateFilePackage(updateFilePackage); }, null);
        }
        /// <summary>
        /// 更新包事件
        /// </summary>
        public event Action<UpdateFilePackage, List<UpdateFile>> RequestUpdate;
        /// <summary>
        /// 更新包事件
        /// </summary>
        protected virtual void OnRequestUpdate(UpdateFilePackage updateFilePackage, List<UpdateFile> needUpdateFileList)
        {
            // The list passed is the live needDownLoadFile field, which the next
            // CompareUpdateFilePackage clears and refills.
            synchronizationContext.Post(obj => { if (RequestUpdate != null) RequestUpdate(updateFilePackage, needUpdateFileList); }, null);
        }
        /// <summary>
        /// 请求开始下载文件事件
        /// </summary>
        public event Action<string, long> RequestFileDownload;
        /// <summary>
        /// 请求开始下载文件事件
        /// </summary>
        protected virtual void OnRequestFileDownload(string fileName, long fileLength)
        {
            synchronizationContext.Post(obj => { if (RequestFileDownload != null) RequestFileDownload(fileName, fileLength); }, null);
        }

        /// <summary>
        /// 正在下载文件事件
        /// </summary>
        public event Action<string, long, int> FileDownloading;
        /// <summary>
        /// 正在下载文件事件
        /// </summary>
        protected virtual void OnFileDownloading(string fileName, long fileLength, int packetSize)
        {
            synchronizationContext.Post(obj => { if (FileDownloading != null) FileDownloading(fileName, fileLength, packetSize); }, null);
        }

        /// <summary>
        /// 文件下载完成事件
        /// </summary>
        public event Action<string> FileDownloadComplete;
        /// <summary>
        /// 文件下载完成事件
        /// </summary>
        protected virtual void OnFileDownloadComplete(string fileName)
        {
            synchronizationContext.Post(obj => { if (FileDownloadComplete != null) FileDownloadComplete(fileName); }, null);
        }

        /// <summary>
        /// 更新文件完成事件
        /// </summary>
        public event Action UpdateComplete;
        /// <summary>
        /// 更新文件完成事件
        /// </summary>
        protected virtual void OnUpdateComplete()
        {
            synchronizationContext.Post(obj => { if (UpdateComplete != null) UpdateComplete(); }, null);
        }
        /// <summary>
        /// 安装文件包事件
        /// </summary>
        public event Action<List<UpdateFile>, List<UpdateFile>> SetupFile;
        /// <summary>
        /// 安装文件包事件
        /// </summary>
        protected virtual void OnSetupFile(List<UpdateFile> updateFile, List<UpdateFile> deleteFile)
        {
            // Both lists are the live fields that CopyFile's and DeleteFile's setup run works
            // from.
            synchronizationContext.Post(obj => { if (SetupFile != null) SetupFile(updateFile, deleteFile); }, null);
        }
        /// <summary>
        /// 正在安装文件包事件
        /// </summary>
        public event Action<string> Setuping;
        /// <summary>
        /// 正在安装文件包事件
        /// </summary>
        protected virtual void OnSetuping(string file)
        {
            synchronizationContext.Post(obj => { if (Setuping != null) Setuping(file); }, null);
        }

        /// <summary>
        /// 安装文件包完成事件
        /// </summary>
        public event Action SetupComplete;
        /// <summary>
        /// 安装文件包完成事件
        /// </summary>
        protected virtual void OnSetupComplete()
        {
            synchronizationContext.Post(obj => { if (SetupComplete != null) SetupComplete(); }, null);
        }

        /// <summary>
        /// 异步更新客户端
        /// </summary>
        public UpdateClient()
        {
            // The same 4096-byte packageSize sets the socket read buffer here and the chunk size
            // in LoadFilePart.
            client = new SocketClient();
            client.BuffLength = packageSize;
            // Reassembly buffer for frames split across packets, sized for 100 packets (409,600
            // bytes).
            stream = new ZYNetBufferReadStreamV2(packageSize * 100);
            filePartList = new List<FilePart>();
            //监听包
            client.Connection += new ConnectionHandler(client_Connection);
            client.ServerDataPacketInput += new ServerDataPacketInputHandler(client_ServerDataPacketInput);
            client.ClientMessage += new ClientMessageHandler(client_MessageInput);
            client.Disconnect += new DisconnectHandler(client_Disconnect);
            // Every On... method posts through this context, so the constructor must run on the
            // thread whose context should receive the events.
            synchronizationContext = SynchronizationContext.Current;
            // The comparison, download bookkeeping and install steps all read and update this one
            // package object, which is loaded once here.
            clientUpdateFilePackage = GetClientUpdateFilePackage();
        }
        /// <summary>
        /// Relays the socket client's disconnect notice to subscribers through the captured
        /// context.
        /// </summary>
        private void client_Disconnect()
        {
            OnDisconnect();

        }

        /// <summary>
        /// 从服务器接收到数据
        /// </summary>
        /// <param name="packet"></param>
        private void client_ServerDataPacketInput(byte[] packet)
        {
            // The catch sits outside the read loop, so an exception stops processing of this
            // packet's remaining frames; its message is reported through ClientMessage.
            try
            {
                // A packet may hold part of a frame or several frames; the stream buffers the
                // bytes and Read yields one complete frame per pass until none is left.
                stream.Write(packet);
                byte[] data;
                while (stream.Read(out data))
                {
                    // Deflate.Decompress is handed to ReadBytesV2 as the handler for decoding this
                    // frame.
                    ReadBytesV2 readBytes = new ReadBytesV2(data, new RDataExtraHandle(Deflate.Decompress));
                    int mark;
                    // The first Int32 is the frame's declared length, and a frame whose mark
                    // differs from readBytes.Length is skipped.
                    if (readBytes.ReadInt32(out mark) && mark == readBytes.Length)
                    {
                        //---------------------send data [Length+(F)Command+(F)Object]
                        int cmd;
                        if (readBytes.ReadInt32(out cmd))
                        {
                            // Command values outside the listed cases reach the default branch and
                            // are ignored.
                            SocketPackage socketPackage = (SocketPackage)cmd;
                            switch (socketPackage)
                            {
                                case SocketPackage.IsNeedUpdate:
                                    {
                                        #region 检查是否需要更新事件
                                        {
                                            CheckIsNeedUpdate checkIsNeedUpdate = null;
                                            // Inside this switch, continue moves on to the next
                                            // frame of the while loop, so an unreadable payload is
                                            // dropped without a message.
                                            if (!readBytes.ReadObject(out checkIsNeedUpdate))
                                                continue;

                                            // CheckIsNeedUpdate fills no fields; only its boolean
                                            // reaches NeedUpdate, and nothing is downloaded here.
                                            OnIsNeedUpdate(CheckIsNeedUpdate(checkIsNeedUpdate.UpdateFileList, clientUpdateFilePackage.UpdateFileList));
                                        }
                                        #endregion
                                    }
                                    break;
                                case SocketPackage.GetUpdateFilePackage:
                                    {
                                        #region 收到更新包事件
                                        {
                                            UpdateFilePackage updateFilePackage = null;
                                            if (!readBytes.ReadObject(out updateFilePackage))
                                                continue;
                                            // The server package is only handed to subscribers;
                                            // downloading starts when DoRequestUpdate is called
                                            // with it.
                                            OnGetUpdateFilePackage(updateFilePackage);
                                        }
                                        #endregion
                                    }
                                    break;
                                case SocketPackage.RequestDownLoadFile:
                                    {
                                        #region 请求开始下载文件事件
                                        // The decoded reply replaces currentRequestDownLoadFile,
                                        // whose DownKey then gates every later chunk, end and
                                        // message frame.
                                        if (!readBytes.ReadObject(out currentRequestDownLoadFile))
                                            continue;
                                        if (currentRequestDownLoadFile.IsSuccess)
                                        {
                                            string tempFile = Public.GetTempUpdateFilePath + "\\" + currentRequestDownLoadFile.FullName;
                                            // FullName comes from the server, so the joined path
                                            // must resolve inside the temporary folder. If it does
                                            // not, the server is told to end the transfer under
                                            // this DownKey, and the session reports completion
                                            // without creating any file.
                                            if (!IsInsideFolder(Public.GetTempUpdateFilePath, tempFile))
                                            {
                                                BufferFormatV2 stopDownload = new BufferFormatV2((int)SocketPackage.DownFileEndPos);
                                                stopDownload.AddItem(currentRequestDownLoadFile.DownKey);
                                                client.Send(stopDownload.Finish());

                                                OnClientMessage("数据验证出错");
                                                OnUpdateComplete();
                                                continue;
                                            }
                                            OnRequestFileDownload(currentRequestDownLoadFile.FullName, currentRequestDownLoadFile.Size);
                                            // Parts are built before the stream opens, so incoming
                                            // DownFileStart chunks can be matched by start offset.
                                            LoadFilePart();

                                            // Backslashes become the platform separator before the
                                            // folder is taken, so a nested name such as sub\a.dll
                                            // gets its subfolder created.
                                            string tempFilePath = Path.GetDirectoryName(tempFile.Replace('\\', Path.DirectorySeparatorChar));
                                            if (tempFilePath != "" && !Directory.Exists(tempFilePath))
                                                Directory.CreateDirectory(tempFilePath);
                                            // FileMode.Create truncates any earlier temporary
                                            // copy. The stream stays open across frames until
                                            // CheckReLoad, a failed chunk match or MessageBack
                                            // closes it.
                                            currentFileStream = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite);
                                            BufferFormatV2 startDownload = new BufferFormatV2((int)SocketPackage.DownFileStart);
                                            startDownload.AddItem(currentRequestDownLoadFile.DownKey);
                                            // The server is asked to start sending chunks under
                                            // this DownKey only after the file is open.
                                            client.Send(startDownload.Finish());
                                        }
                                        else
                                        {
                                            // A refused request shows the server's message
                                            // directly rather than through the context, and
                                            // requests no further file.
                                            MessageBox.Show(currentRequestDownLoadFile.Msg);
                                        }
                                        #endregion 请求开始下载文件事件
                                    }
                                    break;
                                case SocketPackage.DownFileStart:
                                    {
                                        #region 读取下载的文件块
                                        //读取下载进度 
                                        long downKey;
                                        // Chunks tagged with a DownKey other than the current
                                        // request's are ignored.
                                        if (!readBytes.ReadInt64(out downKey) || downKey != this.currentRequestDownLoadFile.DownKey)
                                            continue;
                                        long startp;
                                        long endp;
                                        byte[] partArray;
                                        if (!readBytes.ReadInt64(out startp) || !readBytes.ReadInt64(out endp) || !readBytes.ReadByteArray(out partArray))
                                            continue;
                                        // Chunks are matched by start offset against the parts
                                        // from LoadFilePart; an offset that matches none stops the
                                        // transfer and ends the whole update.
                                        FilePart part = this.filePartList.Find(p => p.StartPosition == startp);
                                        if (part == null)
                                        {
                                            BufferFormatV2 stopDownload = new BufferFormatV2((int)SocketPackage.DownFileEndPos);
                                            stopDownload.AddItem(currentRequestDownLoadFile.DownKey);
                                            client.Send(stopDownload.Finish());
                                            this.currentFileStream.Close();

                                            OnClientMessage("数据验证出错");
                                            OnUpdateComplete();
                                            continue;
                                        }
                                        else
                                        {
                                            // A chunk whose end offset or length does not fit the
                                            // expected part is skipped. The part stays unchecked,
                                            // so CheckReLoad requests it again.
                                            if (part.EndPosition != endp)
                                                continue;
                                            if (partArray.Length < part.Size)
                                                continue;
                                            part.Checked = true;
                                            this.currentFileStream.Position = part.StartPosition;
                                            // Only part.Size bytes are written even when the array
                                            // is longer, while the progress event reports the
                                            // array's full length.
                                            this.currentFileStream.Write(partArray, 0, part.Size);
                                            OnFileDownloading(this.currentRequestDownLoadFile.FullName, this.currentRequestDownLoadFile.Size, partArray.Length);
                                        }
                                        #endregion
                                    }
                                    break;
                                case SocketPackage.DownFileEndPos:
                                    {
                                        #region 读取下载结束了
                                        long downKey;
                                        if (!readBytes.ReadInt64(out downKey) || downKey != this.currentRequestDownLoadFile.DownKey)
                                            continue;
                                        // The server has ended its pass, and CheckReLoad decides
                                        // whether parts are missing or the file is done.
                                        CheckReLoad();
                                        #endregion
                                    }
                                    break;
                                case SocketPackage.DownFileStartPos:
                                    {
                                        #region 读取下载起始位置
                                        long downKey;
                                        if (!readBytes.ReadInt64(out downKey) || downKey != this.currentRequestDownLoadFile.DownKey)
                                            continue;
                                        long startP;
                                        byte[] part;
                                        if (!readBytes.ReadInt64(out startP) || !readBytes.ReadByteArray(out part))
                                            continue;
                                        FilePart filepart = this.filePartList.Find(p => p.StartPosition == startP);
                                        // This is the reply to a single re-requested part. A short
                                        // array leaves the part unchecked, and CheckReLoad then
                                        // asks again for the first unchecked part.
                                        if (part.Length >= filepart.Size)
                                        {
                                            filepart.Checked = true;
                                            this.currentFileStream.Position = filepart.StartPosition;
                                            this.currentFileStream.Write(part, 0, filepart.Size);
                                            OnFileDownloading(this.currentRequestDownLoadFile.FullName, this.currentRequestDownLoadFile.Size, part.Length);
                                        }

                                        CheckReLoad();
                                        #endregion
                                    }
                                    break;
                                case SocketPackage.MessageBack:
                                    long useKey;
                                    string msg;
                                    if (!readBytes.ReadInt64(out useKey) || useKey != this.currentRequestDownLoadFile.DownKey)
                                        continue;
                                    if (!readBytes.ReadString(out msg))
                                        continue;
                                    // A server message for the current download closes any open
                                    // file and ends the session as complete, with the text passed
                                    // to subscribers.
                                    if (this.currentFileStream != null)
                                        this.currentFileStream.Close();
                                    OnClientMessage(msg);
                                    OnUpdateComplete();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                OnClientMessage(exp.Message);
            }

        }
        /// <summary>
        /// 服务器连接事件
        /// </summary>
        /// <param name="isConnected"></param>
        private void client_Connection(bool isConnected)
        {
            // Reading starts only once the socket reports a connection. The flag also gates
            // Connect, DisConnect and forwarded messages.
            this.isConnected = isConnected;
            if (isConnected)
                client.StartRead();
            OnConnection(isConnected);
        }
        /// <summary>
        /// 从服务器接收到消息
        /// </summary>
        /// <param name="message"></param>
        private void client_MessageInput(string message)
        {
            // Messages from the socket client are dropped while no connection is recorded.
            if (isConnected)
                OnClientMessage(message);
        }
        /// <summary>
        /// Returns true only when path resolves strictly below baseFolder. GetFullPath folds "."
        /// and ".." segments, and the root keeps a trailing separator, so a sibling folder such as
        /// Temp2 does not pass as inside Temp. Example: base C:\Temp gives root C:\Temp\.
        /// C:\Temp\a\b.dll passes, C:\Temp\..\b.dll becomes C:\b.dll and fails, and C:\Temp itself
        /// fails the length test. The prefix test ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // Backslashes are made the platform's separators first, as Mono keeps them in names.
            string root = Path.GetFullPath((baseFolder + "\\").Replace('\\', Path.DirectorySeparatorChar));
            // Makes sure the root ends in a separator, whatever form GetFullPath returned.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Hands out needDownLoadFile entries in order. After the last entry currentUpdateFile
        /// becomes null, which CheckReLoad and DoRequestUpdate take to mean nothing is left to
        /// download.
        /// </summary>
        private void GetUpdateFile()
        {
            if (this.getUpdateFileIndex < this.needDownLoadFile.Count)
            {
                this.currentUpdateFile = this.needDownLoadFile[this.getUpdateFileIndex];
                this.getUpdateFileIndex++;
            }
            else
            {
                this.currentUpdateFile = null;
            }
        }
        /// <summary>
        /// 检查是否跳出传输循环
        /// </summary>
        private void CheckReLoad()
        {
            // Finds the first unchecked part in list order, so gaps are filled from the start of
            // the file.
            FilePart filepart = this.filePartList.Find(x => x.Checked == false);
            if (filepart == null)
            {
                //数据传送完毕
                BufferFormatV2 endTrans = new BufferFormatV2((int)SocketPackage.DownFileEndPos);
                endTrans.AddItem(currentRequestDownLoadFile.DownKey);
                // With every part written, the server is told the transfer under this DownKey is
                // over.
                this.client.Send(endTrans.Finish());
                OnFileDownloadComplete(currentRequestDownLoadFile.FullName);
                // The local package takes the server's checksum, length and version for this file,
                // or gains the server's entry, so the next comparison sees the file as current.
                UpdateFile old = clientUpdateFilePackage.UpdateFileList.Find(f => f.FileFullname == currentUpdateFile.FileFullname);
                if (old != null)
                {
                    old.FileCheckNum = currentUpdateFile.FileCheckNum;
                    old.FileLength = currentUpdateFile.FileLength;
                    old.FileVersion = currentUpdateFile.FileVersion;
                }
                else
                {
                    clientUpdateFilePackage.UpdateFileList.Add(currentUpdateFile);
                }
                // Closing the stream and clearing the parts here keeps the next file from
                // inheriting this file's stream or chunks.
                this.currentFileStream.Close();
                this.filePartList.Clear();
                GetUpdateFile();
                if (currentUpdateFile != null)
                {
                    // The next file is requested by name only; the server's RequestDownLoadFile
                    // reply starts the cycle again.
                    client.Send(BufferFormatV2.FormatFCA(new RequestDownLoadFile() { FullName = currentUpdateFile.FileFullname }, new FDataExtraHandle(Deflate.Compress)));
                }
                else
                {
                    // After the last file the package is saved and installation begins. Setup only
                    // starts its background work before returning, so UpdateComplete is posted
                    // while copying and deleting may still be running.
                    this.clientUpdateFilePackage.SaveAsXML();
                    Setup();
                    OnUpdateComplete();
                }
            }
            else
            {
                //继续下载
                BufferFormatV2 nextGetFile = new BufferFormatV2((int)SocketPackage.DownFileStartPos);
                nextGetFile.AddItem(currentRequestDownLoadFile.DownKey);
                nextGetFile.AddItem(filepart.StartPosition);
                nextGetFile.AddItem(filepart.Size);
                this.client.Send(nextGetFile.Finish());
            }
        }
        /// <summary>
        /// 请求更新
        /// </summary>
        public void DoRequestUpdate(UpdateFilePackage ufp)
        {
            // Refills needDownLoadFile and needDeleteFile by comparing ufp with the local package.
            CompareUpdateFilePackage(ufp, clientUpdateFilePackage);
            // Each request goes through its own list from the first file.
            getUpdateFileIndex = 0;
            // When there are downloads, deletions wait for the Setup that follows the last file.
            // With nothing to download but files to delete, Setup runs at once; with neither,
            // NeedUpdate(false) is raised.
            if (needDownLoadFile.Count > 0)
            {
                OnRequestUpdate(ufp, needDownLoadFile);
                GetUpdateFile();
                if (currentUpdateFile != null)
                {
                    client.Send(BufferFormatV2.FormatFCA(new RequestDownLoadFile() { FullName = currentUpdateFile.FileFullname }, new FDataExtraHandle(Deflate.Compress)));
                }

            }
            else if (needDeleteFile.Count > 0)
            {
                Setup();
            }
            else
            {
                OnIsNeedUpdate(false);
            }
        }

        /// <summary>
        /// 获取服务器更新包
        /// </summary>
        public void GetServerUpdateFilePackage()
        {
            // Sends a bare command; the package arrives later as a GetUpdateFilePackage frame and
            // is raised through that event.
            BufferFormatV2 getUpdateFilePackage = new BufferFormatV2((int)SocketPackage.GetUpdateFilePackage);
            client.Send(getUpdateFilePackage.Finish());
        }
        /// <summary>
        /// 检查是否需要更新
        /// </summary>
        public void IsNeedUpdate()
        {
            // The answer comes back as an IsNeedUpdate frame and is raised through NeedUpdate.
            BufferFormatV2 isNeedUpdate = new BufferFormatV2((int)SocketPackage.IsNeedUpdate);
            client.Send(isNeedUpdate.Finish());
        }

        /// <summary>
        /// Splits the announced size into parts of packageSize (4096) bytes with inclusive end
        /// offsets, and the last part takes the remainder. For a size of 10000 the parts are
        /// 0-4095, 4096-8191 and 8192-9999 (size 1808). A remainder of exactly 4095 takes the
        /// middle branch and gives a 4095-byte part. A size of 0 adds no parts, so the first
        /// CheckReLoad finds nothing unchecked and finishes the file.
        /// </summary>
        private void LoadFilePart()
        {
            long startPos = 0;
            // packLength is the inclusive span of a full part, 4095, so a full part ends at start
            // + 4095.
            int packLength = this.packageSize - 1;
            while (startPos < this.currentRequestDownLoadFile.Size)
            {
                if (startPos + packLength < this.currentRequestDownLoadFile.Size)
                {
                    this.filePartList.Add(new FilePart { Size = this.packageSize, StartPosition = startPos, EndPosition = startPos + packLength });
                }
                else if (startPos + packLength == this.currentRequestDownLoadFile.Size)
                {
                    this.filePartList.Add(new FilePart { Size = packLength, StartPosition = startPos, EndPosition = startPos + packLength - 1 });
                    break;
                }
                else
                {
                    long rSize = this.currentRequestDownLoadFile.Size - startPos;
                    this.filePartList.Add(new FilePart { Size = (int)rSize, StartPosition = startPos, EndPosition = startPos + rSize - 1 });
                    break;
                }
                startPos += this.packageSize;
            }
        }
        /// <summary>
        /// 链接服务器
        /// </summary>
        public void Connect()
        {
            // When already connected, Connection(true) is raised again so callers can go on as if
            // newly connected. Otherwise the address comes from the XML config loaded with the
            // instance.
            if (isConnected)
            {
                OnConnection(true);
            }
            else
                client.BeginConnect(clientConfig.AutoUpdateServerIP, clientConfig.AutoUpdateServerPort);
        }
        /// <summary>
        /// 链接服务器
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void Connect(string ip, int port)
        {
            // Unlike the parameterless Connect, this overload raises nothing when a connection
            // already exists.
            if (!isConnected)
                client.BeginConnect(ip, port);
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public void DisConnect()
        {
            // The local package is saved even when no connection is open.
            clientUpdateFilePackage.SaveAsXML();
            if (isConnected)
                client.Close();
        }

        #region 文件升级

        #region 文件包比较
        /// <summary>
        /// Files on both sides whose FileCheckNum differs count as changed, server files with no
        /// local name match count as new, and local files with no server name match are marked for
        /// deletion. Downloads list changed files first, then new ones, using the server's entries.
        /// Example: local {a:1, b:2} and server {a:1, b:3, c:5} give downloads [b:3, c:5] and no
        /// deletions. Names compare exactly, and a duplicated local name adds the server entry
        /// twice.
        /// </summary>
        private void CompareUpdateFilePackage(UpdateFilePackage serverUpdateFilePackage, UpdateFilePackage clientUpdateFilePackage)
        {
            OnClientMessage("正在校验本地数据");
            needDeleteFile.Clear();
            needDownLoadFile.Clear();
            List<UpdateFile> changedFile = new List<UpdateFile>();
            List<UpdateFile> newAddFile = new List<UpdateFile>();
            clientUpdateFilePackage.UpdateFileList.ForEach(clientFile =>
                changedFile.AddRange(serverUpdateFilePackage.UpdateFileList.Where(serverFile => serverFile.FileFullname == clientFile.FileFullname && serverFile.FileCheckNum != clientFile.FileCheckNum).ToList())
            );

            serverUpdateFilePackage.UpdateFileList.ForEach(serverFile =>
            {
                if (clientUpdateFilePackage.UpdateFileList.Count(clientFile => clientFile.FileFullname == serverFile.FileFullname) == 0)
                {
                    newAddFile.Add(serverFile);
                }
            });

            if (serverUpdateFilePackage.UpdateFileList.Count == 0)
            {
                // An empty server list marks every local entry for deletion.
                this.needDeleteFile.AddRange(clientUpdateFilePackage.UpdateFileList);
            }
            else
            {
                clientUpdateFilePackage.UpdateFileList.ForEach(clientFile =>
                {
                    if (serverUpdateFilePackage.UpdateFileList.Count(serverFile => serverFile.FileFullname == clientFile.FileFullname) == 0)
                    {
                        needDeleteFile.Add(clientFile);
                    }
                });
            }
            needDownLoadFile.AddRange(changedFile);
            needDownLoadFile.AddRange(newAddFile);
            OnClientMessage("正在更新文件");

        }

        /// <summary>
        /// 检测是否需要更新文件
        /// </summary>
        /// <param name="serverUpdateFileList"></param>
        /// <param name="clientUpdateFileList"></param>
        /// <returns></returns>
        private bool CheckIsNeedUpdate(List<UpdateFile> serverUpdateFileList, List<UpdateFile> clientUpdateFileList)
        {
            // Repeats the comparison from CompareUpdateFilePackage in local lists, leaving the
            // fields untouched, and only reports whether anything would be downloaded or deleted.
            List<UpdateFile> needDeleteFile = new List<UpdateFile>();
            List<UpdateFile> needDownloadFile = new List<UpdateFile>();
            List<UpdateFile> changedFile = new List<UpdateFile>();
            List<UpdateFile> newAddFile = new List<UpdateFile>();
            clientUpdateFileList.ForEach(clientFile =>
                changedFile.AddRange(serverUpdateFileList.Where(serverFile => serverFile.FileFullname == clientFile.FileFullname && serverFile.FileCheckNum != clientFile.FileCheckNum).ToList())
            );

            serverUpdateFileList.ForEach(serverFile =>
            {
                if (clientUpdateFileList.Count(clientFile => clientFile.FileFullname == serverFile.FileFullname) == 0)
                {
                    newAddFile.Add(serverFile);
                }
            });

            if (serverUpdateFileList.Count == 0)
            {
                needDeleteFile.AddRange(clientUpdateFileList);
            }
            else
            {
                // The deletion scan reads the field's list, not the parameter; at the IsNeedUpdate
                // call they are the same list.
                clientUpdateFilePackage.UpdateFileList.ForEach(clientFile =>
                {
                    if (serverUpdateFileList.Count(serverFile => serverFile.FileFullname == clientFile.FileFullname) == 0)
                    {
                        needDeleteFile.Add(clientFile);
                    }
                });
            }
            needDownloadFile.AddRange(changedFile);
            needDownloadFile.AddRange(newAddFile);
            // Either a download or a deletion is enough to return true.
            if (needDownloadFile.Count > 0)
                return true;
            else if (needDeleteFile.Count > 0)
                return true;
            return false;
        }
        /// <summary>
        /// 获取客户端更新文件列表
        /// </summary>
        /// <returns>文件列表</returns>
        UpdateFilePackage GetClientUpdateFilePackage()
        {
            // ObjectPersistence decides where the XML is read from; the SaveAsXML calls in this
            // class write the same package object back.
            return ObjectPersistence<UpdateFilePackage>.LoadFromXML();
        }
        #endregion

        #region 安装更新

        /// <summary>
        /// 安装
        /// </summary>
        public void Setup()
        {
            // A background loop sleeps 10 ms, kills every process with the name given here, and
            // repeats until none is found. killing holds its IAsyncResult so that the copy and
            // delete steps can wait for it.
            IAsyncResult killing = new Action(() =>
            {
                do
                {
                    Thread.Sleep(10);
                    //杀死程序
                    Process[] processes = Process.GetProcessesByName("MMtools");
                    foreach (Process p in processes)
                    {
                        p.Kill();
                    }
                } while (Process.GetProcessesByName("MMtools").Length > 0);
            }).BeginInvoke(null, null);
            OnSetupFile(this.needDownLoadFile, this.needDeleteFile);
            // The two worker delegates set these flags, and setupEnd reads them as each delegate's
            // completion callback.
            bool isUpdateComplete = false, isDeleteComplete = false, isSetupComplete = false;
            object setupLock = new object();
            // Copy and delete both end here; the lock lets only one of them finish the setup, even
            // when both see both flags set.
            AsyncCallback setupEnd = iar =>
            {
                lock (setupLock)
                {
                    if (isUpdateComplete && isDeleteComplete && !isSetupComplete)
                    {
                        isSetupComplete = true;
                        string tempPath = Public.GetTempUpdateFilePath;
                        // A file that could not be installed leaves the list, so the next check
                        // downloads it again.
                        clientUpdateFilePackage.UpdateFileList.RemoveAll(f => copyFailedFiles.Contains(Path.Combine(tempPath, f.FileFullname.Replace('\\', Path.DirectorySeparatorChar))));
                        clientUpdateFilePackage.SaveAsXML();
                        // The whole temporary folder, downloaded files included, is removed after
                        // installation, even when some copies failed.
                        Directory.Delete(tempPath, true);
                        OnSetupComplete();
                    }
                }
            };
            // Copy and delete run on separate threads at the same time once the kill loop has
            // ended.
            new Action(() =>
            {
                // Files are replaced once the program no longer runs and holds them.
                killing.AsyncWaitHandle.WaitOne();
                CopyFile();
                isUpdateComplete = true;
            }).BeginInvoke(setupEnd, null);
            new Action(() =>
            {
                killing.AsyncWaitHandle.WaitOne();
                DeleteFile();
                isDeleteComplete = true;
            }).BeginInvoke(setupEnd, null);

        }
        private void CopyFile()
        {
            // Every path that Tools.GetFilePathList returns for the temporary folder is installed
            // in turn.
            List<string> tempFiles = Tools.GetFilePathList(Public.GetTempUpdateFilePath);
            // The list is cleared at the start of each install, so setupEnd drops only the entries
            // that failed in this run.
            copyFailedFiles.Clear();
            foreach (string filePath in tempFiles)
            {
                try
                {
                    // Removing the folder prefix leaves the path relative to the temporary folder,
                    // e.g. Temp\sub\a.dll becomes sub\a.dll, which is then placed under the
                    // application base directory.
                    string relativePath = filePath.Replace(Public.GetTempUpdateFilePath + Path.DirectorySeparatorChar, "");
                    string installedPath = AppDomain.CurrentDomain.BaseDirectory + "\\" + relativePath;
                    string installedFolder = Path.GetDirectoryName(installedPath);
                    if (!Directory.Exists(installedFolder))
                    {
                        Directory.CreateDirectory(installedFolder);
                    }
                    OnSetuping(filePath);
                    // Existing files are overwritten. A failure, such as a file still in use, is
                    // recorded and the loop goes on to the next file.
                    File.Copy(filePath, installedPath, true);
                }
                catch (Exception exp)
                {
                    copyFailedFiles.Add(filePath);
                    OnClientMessage(exp.Message);
                }
            }
        }
        private void DeleteFile()
        {
            foreach (UpdateFile deleteFile in needDeleteFile)
            {
                try
                {
                    OnSetuping(deleteFile.FileFullname);
                    // FileFullname is used as given, so a relative name resolves against the
                    // process's current directory, not the base directory that CopyFile uses.
                    File.Delete(deleteFile.FileFullname.Replace('\\', Path.DirectorySeparatorChar));
                    // The entry leaves the local package only when File.Delete returns, and
                    // File.Delete does not throw for a missing file. Other errors are swallowed,
                    // and the entry is kept.
                    clientUpdateFilePackage.UpdateFileList.Remove(deleteFile);
                }
                catch
                {
                }
            }
            // Saving here puts the removals on disk before setupEnd runs and saves the package
            // again.
            clientUpdateFilePackage.SaveAsXML();
        }
        #endregion
        #endregion
    }
}
