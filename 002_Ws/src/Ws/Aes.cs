/*
 * Encrypts byte arrays with a password using Rijndael in CBC mode with PKCS7 padding, and uses
 * that to store BinaryFormatter-serialized objects in files. Encrypt derives a key from the
 * password and a fresh random salt, then returns salt, IV and ciphertext as one array. Decrypt
 * reads that header back to rebuild the key and IV. SaveFile serializes and then encrypts;
 * LoadFile reverses that path. Both crypto methods return an empty array on
 * CryptographicException, and the file methods treat that as failure.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

namespace Ws
{
	/// <summary>AES暗号化/メモリストリーム</summary>
	public static class Aes
	{
		#region 変数

		const int PASSWORD_SIZE = 32;
		/// <summary>
		/// With a 256-bit block the IV is 32 bytes, the same length as PASSWORD_SIZE, which the
		/// header reads and writes rely on for both salt and IV.
		/// </summary>
		const int BLOCK_SIZE	= 256;
		const int KEY_SIZE		= 256;

		#endregion



		#region メソッド

		/// <summary>暗号化</summary>
		public static Byte[] Encrypt( Byte[] planeByte, String password )
		{
			Byte[] encryptBytes = new Byte[0];

			try
			{
				using ( var aes = new RijndaelManaged() )
				{
					aes.Padding		= PaddingMode.PKCS7;
					aes.Mode		= CipherMode.CBC;
					aes.KeySize		= KEY_SIZE;
					aes.BlockSize	= BLOCK_SIZE;

					// パスワードと任意の8バイト以上の塩から鍵を作成
					var rfc		= new Rfc2898DeriveBytes( password, 32 );
					var salt	= new Byte[32];
							// The derive-bytes object generated 32 random salt bytes; they must be
							// stored so that Decrypt can derive the same key.
							salt	= rfc.Salt;
					var key		= rfc.GetBytes( PASSWORD_SIZE );

					aes.Key = key;
					aes.GenerateIV( );


					using ( var ms = new MemoryStream() )
					{
						// 塩とIVを先頭に書き込み（ヘッダ扱い）
						ms.Write( salt, 0, PASSWORD_SIZE );
						// The header is 64 bytes, salt then IV, followed by the ciphertext; a
						// 10-byte input pads to one 32-byte block, giving 96 bytes in all.
						ms.Write( aes.IV, 0, PASSWORD_SIZE );

						using ( var encryptor	= aes.CreateEncryptor( aes.Key, aes.IV ) )
						using ( var cs = new CryptoStream( ms, encryptor, CryptoStreamMode.Write ) )
						{
							// ファイル内容をメモリへ流し込み
							cs.Write( planeByte, 0, planeByte.Length );
							// Flushing writes the padded last block before the array is taken;
							// without it the tail of the ciphertext would be missing.
							cs.FlushFinalBlock( );

							encryptBytes = ms.ToArray();
						}
					}

				}
			}
			catch ( CryptographicException )
			{
			}

			// Empty when encryption threw a CryptographicException.
			return( encryptBytes );
		}



		/// <summary>復号化</summary>
		public static Byte[] Decrypt( Byte[] encryptByte, String password )
		{
			Byte[] planeBytes = new Byte[0];

			try
			{
				using ( var ms = new MemoryStream(encryptByte, false ) )
				using ( var aes = new RijndaelManaged() )
				{
					aes.Padding		= PaddingMode.PKCS7;
					aes.Mode		= CipherMode.CBC;
					aes.KeySize		= KEY_SIZE;
					aes.BlockSize	= BLOCK_SIZE;

					// 先頭32byteから塩を取得
					var salt	= new Byte[PASSWORD_SIZE];
					// Reads the salt and then the IV in the order Encrypt wrote them, leaving the
					// stream at the start of the ciphertext.
					ms.Read( salt, 0, PASSWORD_SIZE );

					// 続く32byteがIV
					var aesIv	= new Byte[PASSWORD_SIZE];
					ms.Read( aesIv, 0, PASSWORD_SIZE );
					aes.IV		= aesIv;

					// パスワードと塩から鍵を再構築
					var rfc		= new Rfc2898DeriveBytes( password, salt );
					// The same password and salt, with both sides using the constructor's default
					// iteration count, reproduce the key Encrypt used.
					var key		= rfc.GetBytes( PASSWORD_SIZE );

					aes.Key = key;


					using ( var dms = new MemoryStream( ) )
					using ( var decryptor	= aes.CreateDecryptor( aes.Key, aes.IV ) )
					using ( var cs = new CryptoStream( ms, decryptor, CryptoStreamMode.Read ) )
					{
						var buff = new Byte[4096];
						var n = 0;
						// Decrypts in 4096-byte chunks until the crypto stream reports no more
						// data.
						while ( ( n = cs.Read( buff, 0, 4096 ) ) > 0 )
						{
							dms.Write( buff, 0, n );
						}

						planeBytes = dms.ToArray ();
					}

				}
			}
			catch ( CryptographicException )
			{
			}

			return( planeBytes );
		}



		/// <summary>保存</summary>
		public static void SaveFile<T>( String path, String key, T obj ) where T : class
		{
			using ( var msFire = new MemoryStream() )
			{
				var formatter = new BinaryFormatter();
						formatter.Serialize( msFire, obj );
				var encBytes = Aes.Encrypt( msFire.ToArray(), key );

				// An empty result means encryption failed, so no file is created and any existing
				// file at path is left unchanged.
				if ( 0 < encBytes.Length )
				{
					using ( var fs = new FileStream( path, FileMode.Create, FileAccess.Write ) )
					{
						fs.Write( encBytes, 0, encBytes.Length );
						fs.Flush();
					}
				}
			}
		}



		/// <summary>読み込み</summary>
		public static T LoadFile<T>( String path, String key ) where T : class, new()
		{
			T t	= null;

			using ( var cmsFile = new MemoryStream() )
			{
				// A missing or unreadable file throws here; only serialization and argument errors
				// are caught below.
				using ( var fs = new FileStream( path, FileMode.Open, FileAccess.Read ) )
				{
					var buff = new Byte[1024];
					var n = 0;
					while ( ( n = fs.Read( buff, 0, 1024 ) ) > 0 )
					{
						cmsFile.Write( buff, 0, n );
					}
				}

				var decBytes = Aes.Decrypt( cmsFile.ToArray(), key );
				if ( 0 < decBytes.Length )
				{
					var formatter = new BinaryFormatter();

					using ( var msFile = new MemoryStream(decBytes, false ) )
					{
						try
						{
							// The as cast yields null when the stored object is not a T, so t
							// stays null.
							var obj = formatter.Deserialize( msFile ) as T;
							if ( null != obj )
							{
								t = obj;
							}
						}
						catch ( SerializationException e )
						{
							Debug.LogWarning( typeof(T).ToString() + "の読み込みに失敗。※項目変更や削除したりした ? @ " + path + "\n" + e.Message );
						}
						catch ( ArgumentException e )
						{
							Debug.LogWarning( typeof(T).ToString() + "の読み込みに失敗。※項目の型を変えた ? @ " + path + "\n" + e.Message );
						}
					}
				}
			}

			// Null whenever decryption produced nothing or deserialization failed.
			return( t );
		}

		#endregion
	}
}
