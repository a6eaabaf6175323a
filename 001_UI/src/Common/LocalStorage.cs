/*
 * Keeps a key-value config dictionary saved as DES-encrypted JSON in a file under the app's
 * persistent data path. The Instance getter creates one component on the global game object and
 * loads the file once. Callers read or change the shared dictionary, then call SaveLocalConfig to
 * write it back. A missing or unparsable file gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using fastJSON;

namespace Common
{
	public class LocalStorage : MonoBehaviour
	{

		public LocalStorage ()
		{
			
		}

		public static LocalStorage Instance 
		{
			get 
			{
				if (_instance == null) 
				{
					_instance = GlobalData.GlobalGameObject.AddComponent<LocalStorage> ();
					// Init has to run here, because _configData stays null until it does and every
					// instance member reads it.
					_instance.Init();
				}
				return _instance;
			}		
		}
			
		private void Init()
		{
			string fc = ReadData (DefaultFileName);
			if (fc == null) 
			{
				_configData = new Dictionary<string, object> ();
			} else 
			{
				try
				{
					_configData = (Dictionary<string, object>) JSON.Instance.Parse (fc);
				} catch(Exception)
				{
					_configData = new Dictionary<string, object> ();
				}
			}
		}

		public Dictionary<string, object> LocalConfig 
		{
			get
			{
				return _configData;
			}
		}


		public object GetConfigFromLocal (string key)
		{
			// An absent key and a key stored with a null value both return null.
			if (_configData.ContainsKey (key)) 
			{
				return _configData [key];
			}
			return null;
		}

		public void SaveLocalConfig()
		{
			string dataDes = JSON.Instance.ToJSON (_configData);
			SaveData (dataDes, DefaultFileName);
		}

		public static void SaveData(string fileContent, string fileName)
		{
			// Empty content or an empty file name is skipped without writing anything.
			if (string.IsNullOrEmpty (fileContent) || string.IsNullOrEmpty (fileName))
				return;
			string targetPath = Application.persistentDataPath + "/" + fileName;
			fileContent = EncryptUtils.EncryptDES (fileContent);
			File.WriteAllText (targetPath, fileContent, Encoding.UTF8);
		}

		public static string ReadData(string fileName)
		{
			string filePath = Application.persistentDataPath + "/" + fileName;
			GameLog.Log (filePath);
			string fileContent = null;
			// With no file, null is returned, and Init treats that as an empty config.
			if (File.Exists (filePath)) 
			{
				fileContent = File.ReadAllText (filePath, Encoding.UTF8);
				fileContent = EncryptUtils.DecryptDES (fileContent);
			}
			return fileContent;
		}

		#region private vars

		private const string DefaultFileName = "localConfig.dat";
		private static LocalStorage _instance = null;

		private Dictionary<string, object> _configData;
		#endregion
	}
}
