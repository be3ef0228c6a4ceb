using System.IO;

namespace SyncPlanLite.util
{
    public static class FileUtil
    {
        /// <summary>
        /// True when another process holds the file open so that it cannot be opened for
        /// exclusive writing; a missing file is not in use.
        /// </summary>
        public static bool IsFileInUse(string path)
        {
            if (!File.Exists(path)) return false;
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
