/*
 * Static wrappers over System.IO for checking, creating, reading, writing and deleting files and
 * directories, plus UTF-8 byte and string conversion and the choice of a save folder. Streams
 * returned by the Get methods belong to the caller, who must close them. The Write helpers open,
 * write and close in one call.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using System;

public class FileManager {
	public static bool DirectoryExists(string path){return Directory.Exists(path);}
	public static void DirectoryCreateDirectory(string path){Directory.CreateDirectory(path);}	
	public static void FileWriteAllBytes(string path , byte[] contents){File.WriteAllBytes(path,contents);}
	public static bool FileExists(string path){return File.Exists(path);}
	public static void FileWriteAllText(string path , string contents){File.WriteAllText(path,contents);}
	public static byte[] FileReadAllBytes(string path){return File.ReadAllBytes(path);}

	public static byte[] FileOpenRead(string path){
		byte[] bytes = null;
		FileStream fileStream = File.Open(path , FileMode.Open);
		// Sizes the buffer from the stream length and reads it with one Read call.
		bytes = new byte[fileStream.Length];
		fileStream.Read(bytes, 0, bytes.Length);
		fileStream.Close ();
		return bytes;
	}
	
	public static BinaryWriter GetBinaryWriter(string path){
		// FileMode.Create truncates an existing file or creates a missing one.
		return new BinaryWriter(File.Open(path,FileMode.Create),System.Text.Encoding.UTF8);
	}

	public static BinaryReader GetBinaryReader(string path){
		return new BinaryReader(File.Open(path,FileMode.Open));
	}

	public static TextWriter GetStreamWriter(string path){
		return new StreamWriter(File.Open(path,FileMode.Create),System.Text.Encoding.UTF8); //FileMode.Create : 파일이 없을경우 파일 생성
	}

	public static TextReader GetStreamReader(string path){
		return new StreamReader(File.Open(path,FileMode.Open));//FileMode.Open : 파일이 없을경우 Exception
	}
	
	public static void FileDelete(string path){
		// Checks existence first, unlike DeleteFile below, which passes the path straight to
		// File.Delete.
		if(FileExists(path))File.Delete(path);
	}

	public static void WriteBinaryByteArray(string path, ArrayList byteArray_List){
		BinaryWriter writer = GetBinaryWriter(path);
		// BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so the arrays end
		// up concatenated back to back.
		foreach(byte[] data in byteArray_List){writer.Write(data);}
		writer.Close();
	}
	
	public static void WriteBinaryByteArray(string path, byte[] byteArray){
		BinaryWriter writer = GetBinaryWriter(path);
		writer.Write(byteArray);
		writer.Close();
	}

	public static void WriteTextObject(string path , object obj){
		TextWriter writer = GetStreamWriter(path);
		// TextWriter.Write(object) writes the object's ToString text.
		writer.Write(obj);
		writer.Close();
	}

	public static void DeleteFile(string path){File.Delete(path);}	

	public static byte[] GetBytes(string str){
		return System.Text.Encoding.UTF8.GetBytes(str);
	}

	public static string GetString(byte[] bytes){
		return System.Text.Encoding.UTF8.GetString(bytes);
	}

	public static string GetAssetPath(){
		// Uses a Documents folder two levels above the data path if it exists, and otherwise falls
		// back to persistentDataPath.
		string path = string.Format("{0}/../../Documents", Application.dataPath);
		if(DirectoryExists(path)) return path;
		
		path = string.Format("{0}", Application.persistentDataPath);
		return path;
	}

	public static string GetAssetPath__No__Resource(){
		string path = string.Format("{0}/../../Documents", Application.dataPath);
		if(DirectoryExists(path)) return path;

		path = string.Format("{0}", Application.persistentDataPath);
		return path;
	}
}
