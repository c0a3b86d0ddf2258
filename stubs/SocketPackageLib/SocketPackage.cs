// Stand-in for the outside protocol library SocketPackageLib, which is not in the repository: the
// update protocol's commands and messages as the update client uses them.
using System.Collections.Generic;
using ObjectPersistenceLib;
using SocketLib;

namespace SocketPackageLib
{
    public enum SocketPackage
    {
        IsNeedUpdate = 1,
        GetUpdateFilePackage = 2,
        RequestDownLoadFile = 3,
        DownFileStart = 4,
        DownFileEndPos = 5,
        DownFileStartPos = 6,
        MessageBack = 7
    }

    /// <summary>
    /// One file of an installation: its path relative to the program, MD5, length and version.
    /// </summary>
    public class UpdateFile
    {
        public string FileFullname { get; set; }
        public string FileCheckNum { get; set; }
        public long FileLength { get; set; }
        public string FileVersion { get; set; }
    }

    /// <summary>
    /// The files of an installation; the client keeps its own list in XML beside the program.
    /// </summary>
    [PacketCommand((int)SocketPackage.GetUpdateFilePackage)]
    public class UpdateFilePackage : ObjectPersistence<UpdateFilePackage>
    {
        public List<UpdateFile> UpdateFileList { get; set; } = new List<UpdateFile>();
    }

    /// <summary>
    /// The server's files, in answer to IsNeedUpdate.
    /// </summary>
    [PacketCommand((int)SocketPackage.IsNeedUpdate)]
    public class CheckIsNeedUpdate
    {
        public List<UpdateFile> UpdateFileList { get; set; } = new List<UpdateFile>();
    }

    /// <summary>
    /// Asks for a file by FullName; the answer gives the key of its transfer and its size, or a
    /// message when it cannot be had.
    /// </summary>
    [PacketCommand((int)SocketPackage.RequestDownLoadFile)]
    public class RequestDownLoadFile
    {
        public string FullName { get; set; }
        public bool IsSuccess { get; set; }
        public long DownKey { get; set; }
        public long Size { get; set; }
        public string Msg { get; set; }
    }
}
