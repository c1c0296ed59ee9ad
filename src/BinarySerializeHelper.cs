using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Script.Data;

public class BinarySerializeHelper
{
    /// <summary>
    /// 바이너리 객체를 직렬화한다.
    /// </summary>
    /// <param name="filePath">데이터 파일 저장 경로</param>
    /// <param name="dataObject">데이터 객체 인스턴스</param>
    public static void SerializeBinary(string filePath, object dataObject) 
    {
        // Any existing file is deleted first, so the write always starts from an empty file.
        var file = new FileInfo(filePath);
        if (file.Exists) 
        {
            file.Delete();
        }

        // This runs before every formatter is created, so the environment variable is in place for
        // each serialize and deserialize call.
        MonoReflectionSerializer();

        IFormatter binaryFormatter = new BinaryFormatter();
        Stream FileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
        binaryFormatter.Serialize(FileStream, dataObject);
        FileStream.Close();
        FileStream.Dispose();
    }

    /// <summary>
    /// 바이너리 파일을 역직렬화 후 Object 타입으로 반환한다.
    /// </summary>
    /// <param name="filePath">LocalTable 파일의 경로</param>
    public static T DeserializeBinary<T>(string filePath)
    {
        var file = new FileInfo(filePath);
        if (!file.Exists)
        {
            // A missing file is not an error here: callers get null for reference types and zero
            // for value types.
            return default(T);
        }

        MonoReflectionSerializer();

        IFormatter binaryFormatter = new BinaryFormatter();
        Stream FileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
        // Throws InvalidCastException if the stored object is not a T.
        var ret = (T)binaryFormatter.Deserialize(FileStream);
        FileStream.Close();
        FileStream.Dispose();
        return ret;
    }

    /// <summary>
    /// 바이너리 파일을 역직렬화 후 Object 타입으로 반환한다.
    /// </summary>
    /// <param name="file">TextAsset</param>
    public static T DeserializeBinaryBytes<T>(byte[] file)
    {
        MonoReflectionSerializer();

        IFormatter binaryFormatter = new BinaryFormatter();
        Stream FileStream = new MemoryStream(file);
        var ret = (T)binaryFormatter.Deserialize(FileStream);
        FileStream.Close();
        FileStream.Dispose();
        return ret;
    }

    public static void MonoReflectionSerializer()
    {
        // 모노 IL2CPP 에서 리플렉션 Serializeable 처리는 Assembly-CShar.dll에서만 수행 이슈가 발생해서
        // Mono []IL2CPP이 아닐경우 Boxing Unboxing 성능 이슈 발생
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }
}
