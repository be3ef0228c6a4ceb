/*
 * Loads a YAML file into an object of a caller-given type, seeding the file from a source copy
 * when it is missing or empty. Import deserializes it; on a YAML error it rewrites the bad line on
 * disk and calls itself again. Depending on the error, the line gets the type's default value, the
 * unknown property is dropped, or the line is removed. Other failures, including a failed copy,
 * return a new UserConfiguration.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using XtraMessageBox = System.Windows.Forms.MessageBox;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using SmartGanttConfiguration;
using YamlDotNet.Core;
using YamlDotNet.Serialization;
using NLog;

namespace SyncPlanLite.util.file;


public class ConfigurationReader
{

    private readonly string _path;
    private readonly string _sourcePath;
    private readonly Type _configurationType;
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();


    public ConfigurationReader(string path, string sourcePath, Type configType)
    {
        _path = path;
        _sourcePath = sourcePath;
        _configurationType = configType;
    }

    /// <summary>
    /// Each repair rewrites the file and recurses, so several bad lines are handled one per call.
    /// </summary>
    public object Import()
    {
        object? result = null;

        if (!new FileInfo(_path).Exists)
        {
            try
            {
                CopyFile();
            }
            catch (Exception e)
            {
                _log.Warn(e.Message);

                return new UserConfiguration();
            }

            XtraMessageBox.Show(@"설정 파일이 존재하지 않아 설정을 초기화하였습니다. 설정을 확인하시기 바랍니다.", "안내" , MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        var deserializer = new Deserializer();

        var reader = new StreamReader(_path);
        try
        {
            // Peek gives -1 at end of stream, so an empty file is deleted and re-copied from the
            // source.
            if (reader.Peek() <= 0)
            {
                reader.Close();

                // remove and Copy file default config
                File.Delete(_path);
                CopyFile();
                reader = new StreamReader(_path);
            }
            
            result = deserializer.Deserialize(reader, _configurationType);
        }
        catch (YamlException e)
        {
            reader.Close();
            _log.Error("Yaml을 읽어오는 중에 오류가 발생했습니다.");
            _log.Error(e.Start.Line);
            _log.Error(e.Message);
            _log.Error(e);

            var lines = File.ReadAllLines(_path);
            // remove Problem line and Re-try

            var target = lines[e.Start.Line - 1];
            var sp = target.Split(":");

            // Inner exception types not listed here leave the catch with result still null, so a
            // new UserConfiguration is returned.
            switch (e.InnerException)
            {
                case FormatException:
                    // The value could not be converted, so the key (text before the first colon)
                    // is kept with the default from a fresh instance. For example, "Port: abc"
                    // becomes "Port: 8080" if a new object holds 8080.
                    var value = FindPropValue(sp);
                    
                    // replace line
                    lines[e.Start.Line - 1] = $"{sp[0]}: {value}";

                    File.WriteAllLines(_path, lines);

                    return Import();
                case SerializationException:
                    // The property name is the first single-quoted text in the inner message, and
                    // every line containing "name:" is removed.
                    RemoveWrongProperty(lines, FindWrongProperty(e)!);

                    return Import();
                case null:
                    // Every line identical to the failing line is removed.
                    RemoveLine(lines, target);

                    return Import();
            }
        }
        catch (Exception e)
        {
            reader.Close();
            _log.Warn(e.Message);

            return new UserConfiguration();
        }
        reader.Close();


        return result ?? new UserConfiguration();
    }

    

    /// <summary>
    /// CopyTo throws if _path already exists, which is why the empty-file branch deletes first.
    /// </summary>
    private FileInfo CopyFile()
    {
        var info = new FileInfo(_sourcePath);
        if (!info.Exists)
        {
            using (var sw = new StreamWriter(_sourcePath, false, System.Text.Encoding.UTF8))
            {
                var serializer = new Serializer();
                serializer.Serialize(sw, new UserConfiguration());
            }
            _log.Warn($"{_sourcePath} 파일이 존재하지 않습니다.");
        }

        _log.Info($"{_path}" + " 파일이 없어 Config.dist.yml 파일을 복사했습니다.");
        info.CopyTo(_path);

        return info;
    }

    private object FindPropValue(string[] targets)
    {
        // The key is looked up on a new instance, then under each top-level property's object with
        // the key trimmed, so indented nested keys are found there. The result is an empty string
        // when nothing matches.
        var emptyConfigObj = Activator.CreateInstance(_configurationType) ?? new UserConfiguration();

        var result = FieldUtil.GetPropValue(emptyConfigObj, targets[0]);
        
        // if not found find property by Deepth search
        if (result == null)
        {
            // find child property
            foreach (var prop in _configurationType.GetProperties())
            {
                var found = FieldUtil.GetPropValue(FieldUtil.GetPropValue(emptyConfigObj, prop.Name), targets[0].Trim())
                            ?? null;
                if (found != null && found != (object)"")
                {
                    result = found;
                    break;
                }
            }
        }

        return result ?? string.Empty ?? "";
    }

    private void RemoveLine(string[] lines, string target)
    {
        // Only the local array is replaced; the rewritten file is the effect.
        lines = lines.Where(a => a != target).ToArray();
        File.WriteAllLines(_path, lines);
    }

    private void RemoveWrongProperty(string[] lines, string errorProperty)
    {
        lines = lines.Where(a => !a.Contains(errorProperty + ":")).ToArray();
        File.WriteAllLines(_path, lines);
    }

    private static string? FindWrongProperty(YamlException e)
    {
        // The property name is the first single-quoted text with the quotes stripped; the result
        // is an empty string when there is no inner exception.
        var reg = new Regex("'(.*?)'");
        if (e.InnerException != null)
            return reg.Matches(e.InnerException.Message)[0].Value.Replace("'", "");
        return "";
    }
}
