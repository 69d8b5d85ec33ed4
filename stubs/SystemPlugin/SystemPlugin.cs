// Stand-in for the native system-information plug-in (SystemPlugin): device name, OS version and a
// device hash, read from the machine the game runs on.
using System;
using System.Security.Cryptography;
using System.Text;

public class SystemPlugin
{
	private static SystemPlugin s_instance;

	public static SystemPlugin Instance
	{
		get { return s_instance ?? (s_instance = new SystemPlugin()); }
	}

	public string GetDeviceName()
	{
		return Environment.MachineName;
	}

	public string GetOsVersion()
	{
		return Environment.OSVersion.VersionString;
	}

	/// <summary>A hash that stays the same for this machine and user: SHA-1 of both names, in hex.</summary>
	public string GetDeviceHash()
	{
		using (var sha1 = SHA1.Create())
		{
			byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
		}
	}
}
