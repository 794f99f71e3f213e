using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SelvoNor.Utilities.IO
{
    /// <summary>
    /// A file or folder in the file system, named by its path. The item need not exist.
    /// Paths may use '\' or '/' as separator.
    /// </summary>
    public class FolderItem
    {
        private readonly string path;

        public FolderItem(string path)
        {
            this.path = Path.GetFullPath(Normalize(path));
        }

        public static FolderItem FromPath(string path)
        {
            return new FolderItem(path);
        }

        /// <summary>
        /// The folder the system gives for <paramref name="folder"/>.
        /// </summary>
        public static FolderItem GetSpecialFolder(Environment.SpecialFolder folder)
        {
            return new FolderItem(Environment.GetFolderPath(folder));
        }

        /// <summary>
        /// The item called <paramref name="name"/> inside this folder (a name or a relative path).
        /// </summary>
        public FolderItem Child(string name)
        {
            return new FolderItem(Path.Combine(path, Normalize(name)));
        }

        /// <summary>
        /// True when a file or a folder exists at this path.
        /// </summary>
        public bool Exists
        {
            get { return File.Exists(path) || Directory.Exists(path); }
        }

        public string AbsolutePath
        {
            get { return path; }
        }

        /// <summary>
        /// The name of the item without its extension ("Plugin.dll" gives "Plugin").
        /// </summary>
        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(path); }
        }

        /// <summary>
        /// Creates this folder and any missing parent folders.
        /// </summary>
        public void CreateAsFolder()
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// The files of this folder that match <paramref name="filter"/>: one or more wildcard
        /// patterns separated by ';' (e.g. "*.dll;*.exe"). A pattern may start with a relative
        /// folder ("Sub\*.dll") to list files of that subfolder. Each file is listed once, in name
        /// order per pattern; a missing folder gives no files.
        /// </summary>
        public List<FolderItem> FilteredChildren(string filter)
        {
            List<FolderItem> result = new List<FolderItem>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in filter.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string pattern = Normalize(part.Trim());
                string folder = path;
                int separator = pattern.LastIndexOf(Path.DirectorySeparatorChar);
                if (separator >= 0)
                {
                    folder = Path.Combine(path, pattern.Substring(0, separator));
                    pattern = pattern.Substring(separator + 1);
                }
                if (!Directory.Exists(folder))
                {
                    continue;
                }

                string[] files = Directory.GetFiles(folder, pattern, SearchOption.TopDirectoryOnly);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    if (seen.Add(file))
                    {
                        result.Add(new FolderItem(file));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when the file's extension is <paramref name="extension"/> (e.g. ".dll"), in any case.
        /// </summary>
        public bool FileTypeIs(string extension)
        {
            return string.Equals(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes the file, or the folder with all it holds.
        /// </summary>
        public void Delete()
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Copies this item to <paramref name="destination"/>. A folder's files and subfolders are
        /// copied into the destination folder, which is created if missing. A file is copied into
        /// the destination when that is an existing folder, else to the destination path. Files that
        /// already exist at the destination are replaced only when <paramref name="overwrite"/> is
        /// true, otherwise left as they are.
        /// </summary>
        public void Copy(FolderItem destination, bool overwrite)
        {
            if (Directory.Exists(path))
            {
                CopyFolder(path, destination.path, overwrite);
            }
            else
            {
                string target = Directory.Exists(destination.path)
                    ? Path.Combine(destination.path, Path.GetFileName(path))
                    : destination.path;
                CopyFile(path, target, overwrite);
            }
        }

        /// <summary>
        /// Gives <paramref name="account"/> the <paramref name="rights"/> on this file or folder
        /// (for a folder, inherited by what it holds).
        /// </summary>
        public void GrantPermission(NTAccount account, FileSystemRights rights)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo info = new DirectoryInfo(path);
                DirectorySecurity security = info.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(account, rights,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                info.SetAccessControl(security);
            }
            else
            {
                FileInfo info = new FileInfo(path);
                FileSecurity security = info.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(account, rights, AccessControlType.Allow));
                info.SetAccessControl(security);
            }
        }

        private static void CopyFolder(string source, string target, bool overwrite)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                CopyFile(file, Path.Combine(target, Path.GetFileName(file)), overwrite);
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)), overwrite);
            }
        }

        private static void CopyFile(string source, string target, bool overwrite)
        {
            if (overwrite || !File.Exists(target))
            {
                File.Copy(source, target, true);
            }
        }

        private static string Normalize(string p)
        {
            return p.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
