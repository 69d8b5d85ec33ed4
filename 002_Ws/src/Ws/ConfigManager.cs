/*
 * Holds the app's ConfigData (dev and app settings) and stores it in config.bytes under
 * Application.persistentDataPath through Aes.SaveFile and Aes.LoadFile with a fixed key string.
 * Start writes the defaults if no file exists yet, then loads the file. The static accessors serve
 * the singleton's data, or defaults when there is no instance. Save and load errors are logged,
 * not thrown.
 */
using System;
using System.IO;
using UnityEngine;

namespace Ws
{
	public class ConfigManager : SingletonMonoBehaviour<ConfigManager>
	{
		static readonly string CRYPT_KEY_STRING	= "CONFIG_CRYPT_KEY_PLACEHOLDER";
		/// <summary>
		/// Set once by set_data_path, which both Awake and Start call; the second call changes
		/// nothing.
		/// </summary>
		static string DATA_PATH = string.Empty;

		[Serializable]
		public class ConfigData
		{
			public DevSettings dev = new DevSettings();
			public AppSettings app = new AppSettings();
		}

		ConfigData config = new ConfigData();

		void Awake()
		{
			if( this.SetupUniqueComponent() == false ){
				return;
			}

			set_data_path();
		}

		void Start()
		{
			set_data_path();

			if( File.Exists( DATA_PATH ) == false ){
				save_data( this.config );
			}
			// A failed load returns null, and the in-memory defaults stay.
			ConfigData data = load_data();
			if( data != null ){
				this.config = data;
			}
		}

		private static void set_data_path()
		{
			if( string.IsNullOrEmpty( DATA_PATH ) ){
				DATA_PATH = Application.persistentDataPath + "/config.bytes";
			}
		}

		private static void save_data( ConfigData data )
		{
			try {
				Aes.SaveFile( DATA_PATH, CRYPT_KEY_STRING, data );
			} catch( Exception e ){ Debug.LogError( e ); }
		}

		private static ConfigData load_data()
		{
			ConfigData data = null;
			try {
				data = Aes.LoadFile<ConfigData>( DATA_PATH, CRYPT_KEY_STRING );
			} catch( Exception e ){ Debug.LogError( e ); }
			return data;
		}

		/// <summary>
		/// Without an instance, a new DevSettings is returned on each call, so changes made to it
		/// are not kept.
		/// </summary>
		public static DevSettings Dev()
		{
			return
				SingletonMonoBehaviour<ConfigManager>.Instance != null ?
				SingletonMonoBehaviour<ConfigManager>.Instance.config.dev :
				new DevSettings();
		}
		public static AppSettings App()
		{
			return
				SingletonMonoBehaviour<ConfigManager>.Instance != null ?
				SingletonMonoBehaviour<ConfigManager>.Instance.config.app :
				new AppSettings();
		}

		/// <summary>
		/// Save() and Load() use the singleton's config directly and need an instance to exist.
		/// </summary>
		public static void Save() { save_data( SingletonMonoBehaviour<ConfigManager>.Instance.config ); }
		public static void Load() { Load( SingletonMonoBehaviour<ConfigManager>.Instance.config ); }
		public static void Save( ConfigData data ) { save_data( data ); }
		/// <summary>
		/// Copies the loaded dev and app into data in place, and leaves data unchanged when loading
		/// fails.
		/// </summary>
		public static void Load( ConfigData data )
		{
			ConfigData loaded = load_data();
			if( loaded != null ){
				data.dev = loaded.dev;
				data.app = loaded.app;
			}
		}
	}
}
