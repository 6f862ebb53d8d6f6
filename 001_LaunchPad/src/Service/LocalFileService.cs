/*
 * Reads and writes files under the local data directory by mapping an object key to a path beneath
 * GlobalVariable.dataAddress. Both entry points go through ResolvePath and do nothing when the key
 * would land outside that directory.
 */
using LaunchPad.Model;
using LocalUpdater.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace LaunchPad.Service
{
    public class LocalFileService
    {
        //dataAddress
        internal static Stream GetFile(string originObjectKey)
        {
            // Returns null for a key outside the data directory or for a missing file. Otherwise
            // the whole file is read into memory, so no file handle stays open.
            var savePath = ResolvePath(originObjectKey);
            if (savePath == null)
            {
                return null;
            }

            if (File.Exists(savePath))
            {
                return new MemoryStream(File.ReadAllBytes(savePath));
            }
            return null;

        }

        internal static void SaveFile(string originObjectKey, Stream s)
        {
            if (string.IsNullOrWhiteSpace(originObjectKey))
            {
                return;
            }
            var savePath = ResolvePath(originObjectKey);
            if (savePath == null)
            {
                return;
            }
            // An existing file is never overwritten; FileMode.CreateNew below throws if the file
            // appears between this check and the open.
            if (!File.Exists(savePath))
            {
                var directory = Path.GetDirectoryName(savePath);
   
                if (!Directory.Exists(directory)) 
                { 
                    Directory.CreateDirectory(directory); 
                } 
                // The stream must be seekable. It is rewound before copying and again after, so
                // the caller can still read it from the start.
                s.Seek(0, SeekOrigin.Begin);
                using (FileStream fs = new FileStream(savePath, FileMode.CreateNew, FileAccess.Write))
                {
                    s.CopyTo(fs);
                }
                s.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Example: with base C:\data, key a\b.png gives C:\data\a\b.png, while ..\x.png normalises
        /// to C:\x.png, fails the prefix test and yields null. An empty dataAddress means the
        /// current directory.
        /// </summary>
        private static string ResolvePath(string originObjectKey)
        {
            var baseDir = GlobalVariable.dataAddress;
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, originObjectKey));
            // The trailing separator keeps a sibling such as C:\data2 from passing as inside
            // C:\data.
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }
     
    }
}
