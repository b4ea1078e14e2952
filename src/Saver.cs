using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

public class Saver {

	public static void BinarySave (object obj, string fileName) {
		var file = new FileStream(fileName, FileMode.Create);
		BinaryFormatter binary = new BinaryFormatter();
		try {
			binary.Serialize(file, obj);
		} catch(Exception e) {
			Debug.Log("Failed to save. Reason: " + e.Message);
			throw;
		} finally{
			file.Close();
		}
	}

	public static object BinaryLoad (string fileName) {
		if (!File.Exists (fileName)) {
			Debug.Log ("Not a file: " + fileName);
			return null;
		}
		var file = new FileStream(fileName, FileMode.Open);
		object obj = null;
		try{
			BinaryFormatter binary = new BinaryFormatter();
			obj = binary.Deserialize(file);
		}catch(Exception e) {
			Debug.Log("Failed to load. Reason: " + e.Message);
		} finally {
			file.Close();
		}
		return obj;
	}

	public static void EncryptBinarySave<T>(T obj, string fileName) {
		var file = new FileStream(fileName, FileMode.Create);
		try{
			byte[] Key = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
			byte[] IV = { 0x0F, 0x0E, 0x0D, 0x0C, 0x0B, 0x0A, 0x09, 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01, 0x00 };
			RijndaelManaged crypto = new RijndaelManaged ();
			CryptoStream cryptoStream = new CryptoStream(file,crypto.CreateEncryptor(Key,IV),CryptoStreamMode.Write);
			BinaryFormatter binary = new BinaryFormatter();
			binary.Serialize(cryptoStream,obj);
			cryptoStream.Close();
		} catch(Exception e) {
			Debug.LogError("Failed to encrypt. Reason: " + e.Message);
			throw;
		} finally{
			file.Close();
		}
	}

	public static T DecryptBinaryLoad<T>(string fileName) {
		var file = new FileStream(fileName, FileMode.Open);
		object obj = null;
		try {
			byte[] Key = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
			byte[] IV = { 0x0F, 0x0E, 0x0D, 0x0C, 0x0B, 0x0A, 0x09, 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01, 0x00 };
			RijndaelManaged crypto = new RijndaelManaged ();
			CryptoStream cryptoStream = new CryptoStream(file,crypto.CreateDecryptor(Key,IV),CryptoStreamMode.Read);
			BinaryFormatter binary = new BinaryFormatter();
			obj = binary.Deserialize(cryptoStream);
			cryptoStream.Close();
		}catch(Exception e) {
			Debug.LogError("Failed to decrypt. Reason: " + e.Message);
			Application.Quit();
		}
		finally {
			file.Close();
		}
		return (T)obj;
	}

	public static void WriteLineToStats(string info){
		try{
			string writePath = Application.persistentDataPath + "/statistic.log";
			File.AppendAllText (writePath, info + "\n");
		}catch(IOException ex){
			Debug.LogError(ex.Message);
		}
	}

	public static void WriteXML<T>(T overview, string fileName, Encoding encoding, int indentation){
		XmlTextWriter xmlWriter = null;
		try{
			XmlSerializer writer = new XmlSerializer(typeof(T));

			Stream file = new FileStream(fileName, FileMode.Create);

			// Specify encoding type and indentation
			xmlWriter = new XmlTextWriter(file, encoding);

			// Indent XML
			xmlWriter.Formatting = Formatting.Indented;
			// Specify indentation
			xmlWriter.Indentation = indentation;

			writer.Serialize(xmlWriter, overview);
		}catch(Exception e) {
			Debug.Log("Failed to save. Reason: " + e.Message);
			throw;
		}
		finally {
			if(xmlWriter != null)
				xmlWriter.Close();
		}
	}

	public static T ReadXML<T>(string fileName){
		StreamReader reader = null;
		T obj;
		try{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

			reader = new StreamReader(fileName);

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.XmlResolver = null;

			object loadedObject = xmlSerializer.Deserialize(XmlReader.Create(reader, settings));
			obj = (T)loadedObject;
		}catch(Exception e) {
			Debug.Log("Failed to read. Reason: " + e.Message);
			throw;
		}
		finally {
			if(reader != null)
				reader.Close();
		}
		return obj;
	}

	public static IEnumerator ReadXML<T>(string fileName, Action<T> result)
	{
		byte[] bytes;
		#if !UNITY_WEBPLAYER
		if (fileName.Contains("://")){
			#endif
			WWW www = new WWW(fileName);
			yield return www;
			bytes = www.bytes;
			#if !UNITY_WEBPLAYER
		}else{
			bytes = File.ReadAllBytes(fileName);
		}
		#endif
		Stream byteDataStream = new MemoryStream();
		byteDataStream.Write(bytes, 0, bytes.Length);
		byteDataStream.Position = 0;

		XmlReaderSettings settings = new XmlReaderSettings();
		settings.XmlResolver = null;

		XmlSerializer reader = new XmlSerializer(typeof(T));
		result((T)reader.Deserialize(XmlReader.Create(byteDataStream, settings)));
	}
}
