/*
 * Looks up the scene's canvas objects by fixed names once in Awake and keeps them in a static
 * table keyed by CANVAS_ID, which GetCanvas reads; BgManager gets its canvas here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ws
{
	/// <summary>
	/// Canvas管理 / Canvas manager
	/// </summary>
	public class CanvasManager : SingletonMonoBehaviour<CanvasManager>
	{
		public enum CANVAS_ID
		{
			BG = 0,
			Menu,
			Fade,
			Overlap,
			Overlap2,
			FG,
			Debug,
			DebugDisp,
			
		}

		/// <summary>
		/// The object names to search for; GameObject.Find only finds active objects, so an
		/// inactive or missing canvas is left out of the table.
		/// </summary>
		static readonly Dictionary<CANVAS_ID, string> s_ParamTBL = new Dictionary<CANVAS_ID, string> {
			{ CANVAS_ID.BG, "CvBack" },
			{ CANVAS_ID.Menu, "CvMenu" },
			{ CANVAS_ID.Fade, "CvFade" },
			{ CANVAS_ID.Overlap, "CvOverlap" },
			{ CANVAS_ID.Overlap2, "CvOverlap2" },
			{ CANVAS_ID.FG, "CvFore" },
			{ CANVAS_ID.Debug, "CvDebug" },
			{ CANVAS_ID.DebugDisp, "CvDebugDisp" },
		};

		// キャンバス管理テーブル / Canvas management table
		static Dictionary<CANVAS_ID, GameObject>	s_CanvasDIC = new Dictionary<CANVAS_ID, GameObject>();


		void Awake()
		{
			if( SetupUniqueComponent() == false ){
				return;
			}
			SetupCanvasObject();
		}

		/// <summary>
		/// キャンバスオブジェクト設定 / Canvas object setup
		/// </summary>
		void SetupCanvasObject()
		{
			foreach( var data in s_ParamTBL ){
				string	resStr = data.Value;
				GameObject go = GameObject.Find( resStr );
				if( go != null ){
					// Dictionary.Add throws on a key that is already present, and the table is
					// static, so running this again against a filled table would throw.
					s_CanvasDIC.Add( data.Key, go );
				}
			}
		}
		/// <summary>
		/// 指定のキャンバスのGameObject取得 / Get GameObject of the specified canvas
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>Canvas</returns>
		public GameObject	GetCanvas( CANVAS_ID id )
		{
			// Returns null for ids whose canvas was not found.
			if( s_CanvasDIC.ContainsKey( id ) == false ){
				return	null;
			}
			GameObject	go;
			s_CanvasDIC.TryGetValue( id, out go );
			return	go;
		}
	}
}
