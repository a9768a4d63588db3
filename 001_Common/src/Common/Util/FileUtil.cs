using System.IO;

namespace Common.Util
{
    public static class FileUtil
    {
        /// <summary>Creates the folder that is to hold the file, when it is missing.</summary>
        public static void CreateFolderByFile(string filePath)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
