using Newtonsoft.Json;
using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.system;

/// <summary>
/// DB 접속 정보. 연결 상태와 수정 여부는 실행 중에만 가진다.
/// </summary>
public class DBConfiguration
{
    [JsonIgnore] private bool _connected;
    [JsonIgnore] private bool _modified;

    /// <summary>
    /// mysql, mssql 또는 oracle (SyncPlanContextConstants).
    /// </summary>
    public string DbName { get; set; } = "mysql";
    public string Server { get; set; } = string.Empty;
    public string Port { get; set; } = string.Empty;
    public string Database { get; set; } = string.Empty;
    public string UserId { get; set; } = string.Empty;

    /// <summary>
    /// 파일에는 AES 로 암호화된 값이 들어 있다 (SystemConfiguration.SetDecrypt).
    /// </summary>
    public string Password { get; set; } = string.Empty;

    public bool IsEmpty() => string.IsNullOrEmpty(Server) || string.IsNullOrEmpty(Database) || string.IsNullOrEmpty(UserId);

    /// <summary>
    /// 접속 정보가 있고 마지막 연결 시도가 성공했는지.
    /// </summary>
    public bool IsValid() => !IsEmpty() && _connected;

    public bool IsConnected() => _connected;

    public bool IsModified() => _modified;

    public void SetConnected(bool connected) => _connected = connected;

    public void SetModified(bool modified) => _modified = modified;

    internal void Decrypt()
    {
        if (!string.IsNullOrEmpty(Password))
        {
            try
            {
                Password = new AESEncrypt().AESDecrypt256(Password);
            }
            catch (Exception e) when (e is FormatException or System.Security.Cryptography.CryptographicException)
            {
                // 암호화되지 않은 값(손으로 고친 파일)은 그대로 쓴다.
            }
        }
    }

    internal void Encrypt()
    {
        if (!string.IsNullOrEmpty(Password))
        {
            Password = new AESEncrypt().AESEncrypt256(Password);
        }
    }
}
