// Stand-in for DNN Platform's file system (DotNetNuke.Services.FileSystem): the portal's real folders
// and files under Portals/0/. A file's id is kept in App_Data/files.txt ("id<TAB>path" lines, the path
// relative to Portals/0/); a file found on disk without one gets the next id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using DotNetNuke.ComponentModel;

namespace DotNetNuke.Services.FileSystem
{
    public interface IFileInfo
    {
        int FileId { get; }
        int PortalId { get; }
        string FileName { get; }
        string Folder { get; }
        string RelativePath { get; }
        string PhysicalPath { get; }
    }

    public interface IFolderInfo
    {
        int PortalID { get; }
        string FolderPath { get; }
        string PhysicalPath { get; }
    }

    public interface IFileManager
    {
        IFileInfo GetFile(int fileId);
        IFileInfo GetFile(int portalId, string relativePath);
        IFileInfo AddFile(IFolderInfo folder, string fileName, Stream fileContent);
    }

    public interface IFolderManager
    {
        IFolderInfo GetFolder(int portalId, string folderPath);
        IFolderInfo AddFolder(int portalId, string folderPath);
    }

    public class FileInfo : IFileInfo
    {
        public int FileId { get; set; }
        public int PortalId { get; set; }
        public string FileName { get; set; }
        public string Folder { get; set; }
        public string RelativePath { get { return Folder + FileName; } }
        public string PhysicalPath { get { return Path.Combine(PortalFiles.Root, RelativePath.Replace('/', Path.DirectorySeparatorChar)); } }
    }

    public class FolderInfo : IFolderInfo
    {
        public int PortalID { get; set; }
        public string FolderPath { get; set; }
        public string PhysicalPath { get { return Path.Combine(PortalFiles.Root, FolderPath.Replace('/', Path.DirectorySeparatorChar)); } }
    }

    public class FileManager : ComponentBase<IFileManager, FileManager>, IFileManager
    {
        public IFileInfo GetFile(int fileId)
        {
            string path;
            return PortalFiles.Index().TryGetValue(fileId, out path) ? PortalFiles.ToFileInfo(fileId, path) : null;
        }

        public IFileInfo GetFile(int portalId, string relativePath)
        {
            // The portalId argument is ignored here, whereas DNN looks the file up within the
            // given portal.
            string path = PortalFiles.Normalize(relativePath);
            var entry = PortalFiles.Index().FirstOrDefault(e => string.Equals(e.Value, path, StringComparison.OrdinalIgnoreCase));
            return entry.Value == null ? null : PortalFiles.ToFileInfo(entry.Key, entry.Value);
        }

        public IFileInfo AddFile(IFolderInfo folder, string fileName, Stream fileContent)
        {
            Directory.CreateDirectory(folder.PhysicalPath);
            using (var file = File.Create(Path.Combine(folder.PhysicalPath, fileName)))
                fileContent.CopyTo(file);
            return GetFile(folder.PortalID, folder.FolderPath + fileName);
        }
    }

    public class FolderManager : ComponentBase<IFolderManager, FolderManager>, IFolderManager
    {
        public IFolderInfo GetFolder(int portalId, string folderPath)
        {
            var folder = new FolderInfo { PortalID = portalId, FolderPath = PortalFiles.NormalizeFolder(folderPath) };
            // Here a folder exists when it is on disk. DNN's folder manager returns only folders
            // recorded in its database, whatever is on disk.
            return Directory.Exists(folder.PhysicalPath) ? folder : null;
        }

        public IFolderInfo AddFolder(int portalId, string folderPath)
        {
            var folder = new FolderInfo { PortalID = portalId, FolderPath = PortalFiles.NormalizeFolder(folderPath) };
            Directory.CreateDirectory(folder.PhysicalPath);
            return folder;
        }
    }

    public class FileExtensionWhitelist
    {
        readonly HashSet<string> extensions;

        public FileExtensionWhitelist(string extensionList)
        {
            extensions = new HashSet<string>(extensionList.Split(',').Select(e => "." + e.Trim().TrimStart('.').ToLowerInvariant()));
        }

        // the extension with or without its leading period
        public bool IsAllowedExtension(string extension)
        {
            return !string.IsNullOrEmpty(extension) && extensions.Contains("." + extension.TrimStart('.').ToLowerInvariant());
        }
    }

    static class PortalFiles
    {
        static readonly object sync = new object();

        public static string Root { get { return HostingEnvironment.MapPath("~/Portals/0").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; } }

        static string IndexFile { get { return HostingEnvironment.MapPath("~/App_Data/files.txt"); } }

        public static string Normalize(string relativePath)
        {
            return relativePath.Replace('\\', '/').TrimStart('/');
        }

        public static string NormalizeFolder(string folderPath)
        {
            string path = Normalize(folderPath ?? "");
            return path.Length == 0 || path.EndsWith("/") ? path : path + "/";
        }

        public static FileInfo ToFileInfo(int fileId, string path)
        {
            int slash = path.LastIndexOf('/');
            // PortalId is always 0 here and every file lies under Portals/0, whereas DNN keeps
            // each portal's files in that portal's own home folder.
            return new FileInfo { FileId = fileId, PortalId = 0, Folder = path.Substring(0, slash + 1), FileName = path.Substring(slash + 1) };
        }

        // the ids of the files on disk: those recorded, and the next ids for files not yet recorded
        public static Dictionary<int, string> Index()
        {
            lock (sync)
            {
                var index = new Dictionary<int, string>();
                if (File.Exists(IndexFile))
                    foreach (string line in File.ReadAllLines(IndexFile))
                    {
                        string[] parts = line.Split('\t');
                        index[int.Parse(parts[0])] = parts[1];
                    }
                var known = new HashSet<string>(index.Values, StringComparer.OrdinalIgnoreCase);
                var added = new List<string>();
                if (Directory.Exists(Root))
                    foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        string path = Normalize(file.Substring(Root.Length));
                        if (known.Add(path))
                        {
                            int id = index.Count == 0 ? 1 : index.Keys.Max() + 1;
                            index[id] = path;
                            added.Add(id + "\t" + path);
                        }
                    }
                if (added.Count > 0)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(IndexFile));
                    File.AppendAllLines(IndexFile, added);
                }
                return index.Where(e => File.Exists(Path.Combine(Root, e.Value))).ToDictionary(e => e.Key, e => e.Value);
            }
        }
    }
}
