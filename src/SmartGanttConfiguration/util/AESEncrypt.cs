using System.Security.Cryptography;
using System.Text;

namespace SmartGanttConfiguration.util;

/// <summary>
/// AES-256 (CBC, PKCS7) 암호화. 결과는 Base64 로 적은 "IV 16바이트 + 암호문" 이다.
/// 키는 키 문자열의 SHA-256 이며, 기본 키 문자열은 프로그램 이름 상수 "SmartGantt" 이다.
/// 설정 파일의 DB 비밀번호와 자동 저장 파일(SmartGantt.gsv)에 쓴다.
/// </summary>
public class AESEncrypt
{
    public const string DefaultKeySource = "SmartGantt";

    private readonly byte[] _key;

    public AESEncrypt() : this(DefaultKeySource)
    {
    }

    public AESEncrypt(string keySource)
    {
        using var sha = SHA256.Create();
        _key = sha.ComputeHash(Encoding.UTF8.GetBytes(keySource ?? string.Empty));
    }

    public string AESEncrypt256(string plainText)
    {
        using var aes = Aes.Create();
        aes.Key = _key;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.GenerateIV();
        using var encryptor = aes.CreateEncryptor();
        var plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
        var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
        return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
    }

    /// <summary>
    /// AESEncrypt256 의 결과를 푼다. Base64 가 아니거나 키가 맞지 않으면 FormatException 또는 CryptographicException.
    /// </summary>
    public string AESDecrypt256(string encryptedText)
    {
        var data = Convert.FromBase64String(encryptedText ?? string.Empty);
        if (data.Length < 32)
        {
            throw new CryptographicException("암호문이 너무 짧습니다.");
        }
        using var aes = Aes.Create();
        aes.Key = _key;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.IV = data.Take(16).ToArray();
        using var decryptor = aes.CreateDecryptor();
        var plain = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
        return Encoding.UTF8.GetString(plain);
    }
}
