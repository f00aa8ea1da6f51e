/*
 * Saves and loads values of any type T as binary-serialized files under
 * Application.persistentDataPath, using the file name as a relative path. Load returns default(T)
 * when no file is found; Save creates the folder before writing.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public static class CacheUtil<T>
{
    public static T Load(string file)
    {
        var value = default(T);
        string path = GetPath(file);
        var fileInfo = new FileInfo(path);

        bool exists = File.Exists(path);
        if (!exists)
        {
            string oldPath = GetPath(file);
            var oldFileInfo = new FileInfo(oldPath);
            if (oldFileInfo.Exists)
            {
                try
                {
                    string directoryPath = fileInfo.Directory.FullName;
                    if (!Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    oldFileInfo.CopyTo(path);
                }
                catch
                {
                    path = oldPath;
                }

                exists = File.Exists(path);
            }
        }

        if (exists)
        {
            // Deserialization errors are not caught here, so a damaged or mismatched file throws
            // to the caller of Load.
            LoadFromBinary(path, out value);
        }

        return value;
    }

    static void LoadFromBinary(string path, out T value)
    {
        using (var stream = File.Open(path, FileMode.Open))
        {
            var formatter = new BinaryFormatter();
            value = (T)formatter.Deserialize(stream);
        }
    }

    public static void Save(T value, string file)
    {
        string path = GetPath(file);
        // Any failure while creating the folder or writing is caught and ignored, so Save gives
        // the caller no sign that nothing was written.
        try
        {
            string directoryPath = Path.GetDirectoryName(path);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            SaveBinary(value, path);
        }
        catch
        {
        }
    }

    private static void SaveBinary(T value, string path)
    {
        // File.Create truncates an existing file, so each save replaces the whole previous value.
        using (var stream = File.Create(path))
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, value);
        }
    }

    static string GetPath(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }
}
