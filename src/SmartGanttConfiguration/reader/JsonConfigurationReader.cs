using Newtonsoft.Json;

namespace SmartGanttConfiguration.reader;

/// <summary>
/// JSON 설정(시스템 설정, 런처 설정) 읽기/쓰기. 파일은 실행 폴더의 configuration 폴더에 있고,
/// 이름은 설정 클래스 이름 + ".json" 이다 (SystemConfiguration.json, LauncherConfiguration.json).
/// </summary>
public static class JsonConfigurationReader
{
    public const string ConfigFolderName = "configuration";

    public static string GetPathWithConfigurationDirectory(string baseDirectory) => Path.Combine(baseDirectory ?? string.Empty, ConfigFolderName);

    public static string GetSystemConfigurationFileName() => nameof(SystemConfiguration) + ".json";

    public static string GetLauncherConfigurationFileName() => nameof(LauncherConfiguration) + ".json";

    public static string GetSystemConfigFullPath(string baseDirectory)
        => Path.Combine(GetPathWithConfigurationDirectory(baseDirectory), GetSystemConfigurationFileName());

    public static string GetLauncherConfigFullPath(string baseDirectory)
        => Path.Combine(GetPathWithConfigurationDirectory(baseDirectory), GetLauncherConfigurationFileName());

    /// <summary>
    /// JSON 파일을 읽는다. isDirectory 이면 path 는 폴더이고 파일 이름은 T 의 이름 + ".json".
    /// 파일이 없으면 FileNotFoundException, 비었으면 새 T.
    /// </summary>
    public static T Import<T>(string path, bool isDirectory = false) where T : new()
    {
        var filePath = isDirectory ? Path.Combine(path, typeof(T).Name + ".json") : path;
        var json = File.ReadAllText(filePath);
        return JsonConvert.DeserializeObject<T>(json) ?? new T();
    }

    public static void Export<T>(string path, T configuration)
    {
        var directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllText(path, JsonConvert.SerializeObject(configuration, Formatting.Indented), new System.Text.UTF8Encoding(false));
    }
}
