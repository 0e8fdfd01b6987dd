/*
 * Saves and loads strings as files under the asset path from FileManager. Each string is stored as
 * its UTF-8 bytes, wrapped in one BinaryFormatter-serialized byte array in a file named
 * "<name>.bytes". When the file is empty or newly created, loading falls back to a bundled
 * Resources asset under LocalData with the same format. A single shared instance is created on
 * first use.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

public class LocalDataSaveManager
{
    static LocalDataSaveManager _shared;

    /// <summary>
    /// Protected so outside code goes through Shared instead of creating its own instance.
    /// </summary>
    protected LocalDataSaveManager()
    {
    }

    public static LocalDataSaveManager Shared
    {
        get
        {
            if (_shared == null)
            {
                _shared = new LocalDataSaveManager();

            }


            return _shared;
        }
    }

    // Saved data only ever holds a byte array, which needs no type lookup.
    sealed class NoTypeBinder : SerializationBinder
    {
        /// <summary>
        /// Refuses every type lookup, so any record that needs type resolution stops
        /// deserialization with a SerializationException instead of building an object.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            throw new SerializationException("Unexpected type in saved data: " + typeName);
        }
    }

    /// <summary>
    /// no_resource picks which FileManager base path is used. File.Create truncates any existing
    /// file, so each call replaces the previous contents.
    /// </summary>
    public void FileWrite(string file_name, string data, bool no_resource = false)
    {
        string path = (no_resource) ? FileManager.GetAssetPath__No__Resource() : FileManager.GetAssetPath();
        path += ("/" + file_name + ".bytes");

        var byteArray = System.Text.Encoding.UTF8.GetBytes(data);

        using (FileStream fs = File.Create(path))
        {
            BinaryFormatter binaryFmt = new BinaryFormatter();
            binaryFmt.Serialize(fs, byteArray);
            fs.Close();
        }
    }

    /// <summary>
    /// A missing file is created empty by OpenOrCreate, and an empty file makes this read the
    /// bundled LocalData asset instead. Returns an empty string when that asset is missing or has
    /// no text.
    /// </summary>
    public string FileLoadToString(string file_name, bool no_resource = false)
    {
        string result = string.Empty;

        string path = (no_resource) ? FileManager.GetAssetPath__No__Resource() : FileManager.GetAssetPath();
        path += ("/" + file_name + ".bytes");

        using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read))
        {
            byte[] byteArray = null;

            if (fs.Length <= 0)
            {
                //미션에 대한 참고용(리소스에서 로딩)
                TextAsset textAsset = Resources.Load("LocalData/" + file_name) as TextAsset;
                if (textAsset == null)
                {
                    Debug.LogError("textAsset == null");
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(textAsset.text))
                {
                    return string.Empty;
                }

                // textAsset.bytes is used rather than text because the content is binary
                // serialized data.
                MemoryStream mm = new MemoryStream(textAsset.bytes);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new NoTypeBinder();

                result = System.Text.Encoding.UTF8.GetString((byte[])bf.Deserialize(mm));
                
            }
            else
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new NoTypeBinder();

                // Deserializes straight from the file stream. The cast fails unless the stored
                // root object is a byte array.
                result = System.Text.Encoding.UTF8.GetString((byte[])bf.Deserialize(fs));
            }
            fs.Close();
        }

        return result;
    }

    /// <summary>
    /// Returns the MD5 digest of the input's bytes as lowercase hexadecimal text.
    /// </summary>
    string getMd5Hash(string input)
    {
        // Create a new MD5 hasher.
        System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();

        // convert input string to byte array (no need to use UTF8 here)
        byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            // "x2" writes each byte as two lowercase hex digits, so the 16-byte digest becomes 32
            // characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }
}
