/*
 * Static helpers for the file system: read and write text files, optionally passed through
 * TextCrypt's AES encrypt and decrypt; delete files or whole folders; and store objects with
 * BinaryFormatter. Each single-path overload splits the path at '/' or '\' into a folder ending in
 * '/' and a file name, then calls the two-argument overload, which joins them by plain
 * concatenation. ReadFile, WriteFile, RemoveFile and the single-path binary overloads call
 * CheckDirectoryEnable first, so the folder gets created even when only reading or deleting.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class FileInOut
{
    /// <summary>
    /// 폴더에서 파일을 읽어들인다
    /// </summary>
    /// <param name="path">파일 path</param>
    public static string ReadFile(string path, bool isObfuscate = false)
    {
        // Example: "/data/save/a.txt" splits into "", "data", "save", "a.txt", giving folder
        // "/data/save/" and file "a.txt"; the empty first piece keeps the leading slash, and
        // backslashes come out as '/'.
        string[] split = path.Split('/', '\\');

        string directory = string.Empty;
        for (int i = 0, count = split.Length - 1; i < count; i++)
        {
            directory += split[i] + "/";
        }

        string file = split[split.Length - 1];

        return ReadFile(directory, file, isObfuscate);
    }

    public static string ReadFile(string dirPath, string filePath, bool isObfuscate = false)
    {
        CheckDirectoryEnable(dirPath);

        string result = string.Empty;
        // OpenOrCreate means a missing file is created empty rather than throwing, so a plain read
        // of a new path returns an empty string.
        FileStream fileStream = new FileStream((dirPath + filePath), FileMode.OpenOrCreate);
        StreamReader strReader = new StreamReader(fileStream);

        if (isObfuscate == true)
        {
            result = TextCrypt.AESDecrypt256(strReader.ReadToEnd());
        }
        else
        {
           result = strReader.ReadToEnd();
        }

        strReader.Dispose();
        fileStream.Dispose();

        return result;
    }

	/// <summary>
	/// 폴더에 파일을 쓴다
	/// </summary>
    public static void WriteFile(string path, string strWrite, bool isObfuscate = false)
    {
        string[] split = path.Split('/', '\\');

        string directory = string.Empty;
        for (int i = 0, count = split.Length - 1; i < count; i++)
        {
            directory += split[i] + "/";
        }

        string file = split[split.Length - 1];

        WriteFile(directory, file, strWrite, isObfuscate);
    }

    public static void WriteFile(string dirPath, string filePath, string strWrite, bool isObfuscate = false)
    {        
        CheckDirectoryEnable(dirPath);

        // OpenOrCreate does not truncate, so the old file is deleted first; otherwise shorter text
        // would leave the tail of the previous content after it.
        if (File.Exists(dirPath + filePath))
        {
            File.Delete(dirPath + filePath);
        }

        FileStream fileStream = new FileStream((dirPath + filePath), FileMode.OpenOrCreate);
        StreamWriter writer = new StreamWriter(fileStream);

        if (isObfuscate == true)
        {
            writer.Write(TextCrypt.AESEncrypt256(strWrite));
        }
        else
        {
            writer.Write(strWrite);
        }        

        // Disposing the writer flushes its buffered text into the file, so it is disposed before
        // the stream it wraps.
        writer.Dispose();
        fileStream.Dispose();
    }

	/// <summary>
	/// 폴더가 있는지 확인한다
	/// </summary>
	/// <param name="dirPath">디렉토 path</param>
	/// <param name="isCreate">없으면 생성할까</param>
    public static bool CheckDirectoryEnable(string dirPath, bool isCreate = true)
    {
        DirectoryInfo dirInfo = new DirectoryInfo(dirPath);

        if (isCreate == true && !dirInfo.Exists)
        {
            dirInfo.Create();
        }

        return dirInfo.Exists;
    }

    /// <summary>
    /// 폴더에 파일이 있는지 확인한다
    /// </summary>
    /// <param name="dirPath">디렉토 path</param>
    /// <param name="filePath">파일 path</param>
    public static bool CheckFileEnable(string dirPath, string filePath)
    {
        // A missing folder gives false without being created, unlike the read, write and remove
        // helpers.
        DirectoryInfo dirInfo = new DirectoryInfo(dirPath);

        if (!dirInfo.Exists)
        {
            return false;
        }

        FileInfo fileInfo = new FileInfo(dirPath + filePath);

        return fileInfo.Exists;
    }

	/// <summary>
	/// 폴더안에 파일을 지운다
	/// </summary>
	public static void RemoveFile(string path)
    {
        string[] split = path.Split('/', '\\');

        string directory = string.Empty;
        for (int i = 0, count = split.Length - 1; i < count; i++)
        {
            directory += split[i] + "/";
        }

        string file = split[split.Length - 1];
        
        RemoveFile(directory, file);
    }

    public static void RemoveFile(string dirPath, string filePath)
    {
        // The folder is created here if absent, even though only a file is being deleted.
        CheckDirectoryEnable(dirPath);

        if (File.Exists(dirPath + filePath))
        {
            File.Delete(dirPath + filePath);
        }
    }

	/// <summary>
	/// 폴더안의 파일을 지운다
	/// </summary>
    public static void RemoveFileInDir(string dirPath)
    {
        // Removes the folder itself together with every file and subfolder in it, not only the
        // files; if the folder does not exist, Directory.Delete throws DirectoryNotFoundException.
        Directory.Delete(dirPath, true);
    }

    /// <summary>
    /// 폴더에 바이너리를 쓴다
    /// </summary>
    /// <param name="path">파일 path</param>
    public static void WriteBinary(string path, object t)
    {
        string[] split = path.Split('/', '\\');

        string directory = string.Empty;
        for (int i = 0, count = split.Length - 1; i < count; i++)
        {
            directory += split[i] + "/";
        }

        string file = split[split.Length - 1];

        CheckDirectoryEnable(directory);

        WriteBinary(directory, file, t);
    }

    public static void WriteBinary(string dir, string file, object t)
    {
        string fileName = dir + file;

        BinaryFormatter formatter = new BinaryFormatter();
        // BinaryFormatter requires the object graph to be marked Serializable; the finally block
        // closes the stream even when Serialize throws.
        FileStream file_write = File.Open(fileName, FileMode.OpenOrCreate);
        try
        {
            formatter.Serialize(file_write, t);
        }
        finally
        {
            file_write.Close();
        }
    }

	/// <summary>
	/// 폴더에 바이너리를 읽는다
	/// </summary>
	/// <param name="path">파일 path</param>
	public static T ReadBinary<T>(string path)
    {
        string[] split = path.Split('/', '\\');

        string directory = string.Empty;
        for (int i = 0, count = split.Length - 1; i < count; i++)
        {
            directory += split[i] + "/";
        }

        string file = split[split.Length - 1];

        CheckDirectoryEnable(directory);

        return ReadBinary<T>(directory, file);
    }

    public static T ReadBinary<T>(string dir, string file)
    {
        string fileName = dir + file;

        // A missing file yields default(T), which is null for reference types, instead of an
        // exception.
        if (!File.Exists(fileName))
        {
            return default(T);
        }

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file_read = File.Open(fileName, FileMode.Open);

        T resultValue = default(T);

        try
        {
            // Any failure here, whether corrupt data or a stored object that cannot be cast to T,
            // is swallowed and leaves default(T) as the result.
            resultValue = (T)formatter.Deserialize(file_read);
        }
        catch
        {
        }

        file_read.Close();

        return resultValue;
    }
}
