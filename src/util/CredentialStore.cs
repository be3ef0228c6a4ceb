using System.IO;
using Newtonsoft.Json;
using SmartGanttConfiguration.util;

namespace SyncPlanLite.util
{
    /// <summary>
    /// The login kept for auto-login: one user's ID and password with the time they were saved,
    /// AES-encrypted (AESEncrypt, as the DB password of the settings) in a file of the user's
    /// profile. LoginForm saves or clears it after a successful sign-in; the login at start loads it.
    /// </summary>
    public class CredentialStore
    {
        private readonly string _path;
        private readonly AESEncrypt _aes = new AESEncrypt();

        public CredentialStore()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SyncPlanLite", "login.dat"))
        {
        }

        public CredentialStore(string path)
        {
            _path = path;
        }

        public bool Exists() => File.Exists(_path);

        public void Save(string loginId, string password)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            var json = JsonConvert.SerializeObject(new SavedCredential(loginId, password, DateTime.UtcNow));
            File.WriteAllText(_path, _aes.AESEncrypt256(json));
        }

        /// <summary>
        /// The saved login, or null when there is none, it cannot be read, or it is older than
        /// retentionDays (a login that is not kept for at least a day is never used). An unreadable
        /// or expired login is deleted.
        /// </summary>
        public SavedCredential Load(int retentionDays)
        {
            if (!Exists())
            {
                return null;
            }

            SavedCredential credential;
            try
            {
                credential = JsonConvert.DeserializeObject<SavedCredential>(_aes.AESDecrypt256(File.ReadAllText(_path)));
            }
            catch (Exception)
            {
                credential = null;
            }

            if (credential == null || string.IsNullOrEmpty(credential.LoginId)
                || credential.SavedAtUtc.AddDays(retentionDays) <= DateTime.UtcNow)
            {
                Clear();
                return null;
            }
            return credential;
        }

        public void Clear()
        {
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
        }
    }
}
