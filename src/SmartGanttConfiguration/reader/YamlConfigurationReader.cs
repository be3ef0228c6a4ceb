using SyncPlanLite.util.file;
using YamlDotNet.Serialization;

namespace SmartGanttConfiguration.reader;

/// <summary>
/// 사용자 설정(YAML) 읽기/쓰기. 파일은 실행 폴더의 configuration/Config.yml 이고,
/// 없거나 비었으면 Config.dist.yml 을 복사해서 만든다. 읽기(고장 난 줄 고치기, 다시 읽기 포함)는 ConfigurationReader 가 한다.
/// </summary>
public class YamlConfigurationReader : ConfigurationReader
{
    public const string ConfigFolderName = "configuration";
    public const string ConfigFileName = "Config.yml";
    public const string ConfigDistFileName = "Config.dist.yml";

    public YamlConfigurationReader(string path, string sourcePath, Type configType) : base(path, sourcePath, configType)
    {
    }

    public static string GetConfigFilePath(string baseDirectory) => Path.Combine(baseDirectory ?? string.Empty, ConfigFolderName, ConfigFileName);

    public static string GetConfigDistFilePath(string baseDirectory) => Path.Combine(baseDirectory ?? string.Empty, ConfigFolderName, ConfigDistFileName);

    /// <summary>
    /// 설정을 YAML 로 덮어쓴다. 파일이 없으면 FileNotFoundException (먼저 Import 가 만들어 둔다).
    /// </summary>
    public static void Export(string path, object configuration)
    {
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("설정 파일이 없습니다.", path);
        }

        var yaml = new Serializer().Serialize(configuration);
        File.WriteAllText(path, yaml, new System.Text.UTF8Encoding(false));
    }
}
