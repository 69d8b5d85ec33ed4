/*
 * Asset listing gacha scene objects, each with an id, a name, bundle and asset names, an active
 * flag and a Back, Mid or Front camera choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaObjMngConfigs : ScriptableObject {

	public List<GachaObjMngConfig> Configs;

	[System.Serializable]
	public class GachaObjMngConfig
	{
		public int ObjectId;
		public string Name;
		public string BundleName;
		public string AssetName;
		public bool IsActive;
		public Camera Camera;
	}

	public enum Camera
	{
		Back,
		Mid,
		Front,
	}

}
