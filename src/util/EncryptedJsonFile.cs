using System.IO;
using Newtonsoft.Json;
using SmartGanttConfiguration.util;

namespace SyncPlanLite.util
{
    /// <summary>
    /// A file holding one object as JSON, AES-encrypted (AESEncrypt), as the auto-save file
    /// SmartGantt.gsv is written; the recovery reads it back with AESDecrypt256 and Json.NET.
    /// </summary>
    public static class EncryptedJsonFile
    {
        public static void Write(string path, object value, AESEncrypt aes)
        {
            File.WriteAllText(path, aes.AESEncrypt256(JsonConvert.SerializeObject(value)));
        }
    }
}
