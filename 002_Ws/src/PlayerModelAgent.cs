/*
 * Builds a PlayerModelConfig for a player from master data and lists the asset bundles it needs.
 * SetModel is a coroutine. It reads either a plain uniform XML or a custom uniform XML with colour
 * layers, waits for the reader, and applies the result to the config. It can then add an edit head
 * taken from the card appearance. GetAssetBundleList reads that config, so it may only be called
 * after SetModel has run to completion; GetModel returns null until SetModel starts. The XML
 * readers are kept as fields so Dispose can release them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using model3d;
internal class PlayerModelAgent : IDisposable {
	private PlayerModelConfig _playerModel;
	private EditUniXml _uniXmlEdit;
	private UniXml _uniXml;
	public PlayerModelAgent() {
		_playerModel = null;
	}
	public void Dispose() {
		DisposeUniXml();
	}
	private void DisposeUniXml() {
		if (_uniXml != null) { _uniXml.Dispose(); }
		if (_uniXmlEdit != null) { _uniXmlEdit.Dispose(); }
	}
	public PlayerModelConfig GetModel()
	{
		return _playerModel;
	}
	/// <summary>
	/// Coroutine. Builds the model config: reads the uniform XML (a custom uniform gets the main and
	/// sub colours of the UniformColor master as layers, with the socks uniform as a second layer for
	/// outfield players), then takes the edit head from the card's appearance. cardId 0 (a uniform
	/// only) and cards without an edit face keep the non-edit face. headId picks a per-head face
	/// texture package; 0 uses the shared one.
	/// </summary>
	public System.Collections.IEnumerator SetModel( uint cardId, uint uniformId, uint socksUniformId, uint mainColorId, uint subColorId, bool bGk, bool bCaptain = false, uint headId = 0 )
	{
		// Releases the readers left by any earlier call before building a fresh config, so calling
		// SetModel again replaces the previous model.
		DisposeUniXml();
		_playerModel = ScriptableObject.CreateInstance<PlayerModelConfig>();
		_playerModel.IsCaptain = bCaptain;
		Ws.MasterUniform uniformData = Ws.MasterData.Uniform[ uniformId ];
		// Keepers always use uniform type 1; outfield players use the master's UniformNo. For
		// example, UniformNo 2 gives type 2 for an outfielder and 1 for a keeper.
		int type = bGk ? 1 : ( int )uniformData.UniformNo;
		if( uniformData.IsCustomUniform )
		{
			Ws.MasterUniform socksData = Ws.MasterData.Uniform[ socksUniformId ];
			Ws.MasterUniformColor mainColor = Ws.MasterData.UniformColor[ mainColorId ];
			Color32 main = new Color32( ( byte )mainColor.ColorR, ( byte )mainColor.ColorG, ( byte )mainColor.ColorB, ( byte )mainColor.ColorA );
			Ws.MasterUniformColor subColor = Ws.MasterData.UniformColor[ subColorId ];
			Color32 sub = new Color32( ( byte )subColor.ColorR, ( byte )subColor.ColorG, ( byte )subColor.ColorB, ( byte )subColor.ColorA );
			_playerModel.EditUniform = ScriptableObject.CreateInstance<EditUniformConfig>();
			_uniXmlEdit = new EditUniXml();
			// The base read takes the main colour's font colour; the main and sub colours
			// themselves are applied through the layers added below.
			_uniXmlEdit.ReadAsync( uniformData.TournamentName, ( int )uniformData.PesTeamId, type, bGk, uniformData.UniformPackageId,
				new Color32( ( byte )mainColor.FontColorR, ( byte )mainColor.FontColorG, ( byte )mainColor.FontColorB, ( byte )mainColor.FontColorA ) );
			_uniXmlEdit.AddLayerAsync( uniformData.TournamentName, ( int )uniformData.PesTeamId, type, bGk, uniformData.UniformPackageId, main, sub );
			if( !bGk )
			{
				// The socks layer comes from a separate uniform entry with its own UniformNo and
				// is always read as a non-keeper layer.
				_uniXmlEdit.AddLayerAsync( socksData.TournamentName, ( int )socksData.PesTeamId, ( int )socksData.UniformNo, false, socksData.UniformPackageId, main, sub );
			}
			// Yields one frame at a time until the reader no longer reports busy; ApplyTo runs
			// only after that.
			while( _uniXmlEdit.IsBusy ) { yield return null; }
			_uniXmlEdit.ApplyTo( _playerModel );
		}
		else
		{
			_uniXml = new UniXml();
			_uniXml.ReadAsync( uniformData.TournamentName, ( int )uniformData.PesTeamId, type, bGk, uniformData.UniformPackageId );
			while( _uniXml.IsBusy ) { yield return null; }
			_uniXml.ApplyTo( _playerModel );
		}
		// The cardId check comes first, so a uniform-only call never looks up CardAppearance with
		// id 0. Leaving EditHead null makes GetAssetBundleList pick the non-edit face bundle.
		if( cardId == 0 || !Ws.MasterData.CardAppearance[ cardId ].UseEditFace ) { yield break; }
		Ws.MasterCardAppearance app = Ws.MasterData.CardAppearance[ cardId ];
		EditHeadConfig head = ScriptableObject.CreateInstance<EditHeadConfig>();
		head.Montage = app.Montage;
		head.Length = app.HairLength;
		head.Shape = app.HairShape;
		head.BangsShape = app.HairShapeFront;
		head.Parting = app.HairParting;
		head.ForeheadWidth = app.Hairline;
		head.HairLine = app.HairlineShape;
		head.SpecialType = app.HairNo;
		head.HairType = app.HairKind;
		head.SideShape = app.HairShapeSide;
		head.CutShort = app.HairCutting;
		head.Accessory = app.HairAcce;
		// Hair colour is always fully opaque; only RGB come from the appearance.
		head.HairColor = new Color32( ( byte )app.HairR, ( byte )app.HairG, ( byte )app.HairB, 255 );
		head.SkinID = app.Skin;
		// HeadID comes from the caller, not from the card appearance.
		head.HeadID = headId;
		head.HeadPackageID = app.FacePkg;
		_playerModel.EditHead = head;
	}
	/// <summary>
	/// A model in the uniform only, with no card.
	/// </summary>
	public System.Collections.IEnumerator SetModel( int uniformId, int socksUniformId, int mainColorId, int subColorId, bool isKeeper )
	{
		// Passes cardId 0, so no edit head is built, with captain false and headId 0.
		return SetModel( 0, ( uint )uniformId, ( uint )socksUniformId, ( uint )mainColorId, ( uint )subColorId, isKeeper );
	}
	/// <summary>
	/// Returns the uniform XML bundle paths that match the reads SetModel makes. A custom uniform
	/// gives its base path plus, for outfielders, the socks uniform's path. A plain uniform gives
	/// one path, using type 1 and the keeper flag for keepers.
	/// </summary>
	private static List<string> GetXmlAssetBundleList( uint cardId, uint uniformId, uint socksUniformId, bool isKeeper )
	{
		Ws.MasterUniform uniformData    = Ws.MasterData.Uniform[ uniformId ];
		Ws.MasterCardAppearance cardApp = Ws.MasterData.CardAppearance[ cardId ];
		Ws.MasterUniform socksUniformData = Ws.MasterData.Uniform[ socksUniformId ];
		List<string> ret = new List<string>();
		if( uniformData.IsCustomUniform )
		{
			ret.Add( UniXmlBase.GetAssetBundlePath( uniformData.TournamentName, ( int )uniformData.PesTeamId, isKeeper ? 1 : ( int )uniformData.UniformNo, isKeeper, uniformData.UniformPackageId ) );
			if( !isKeeper )
			{
				ret.Add( UniXmlBase.GetAssetBundlePath( socksUniformData.TournamentName, ( int )socksUniformData.PesTeamId, ( int )socksUniformData.UniformNo, false, socksUniformData.UniformPackageId ) );
			}
		}
		else
		{
			if( !isKeeper )
			{
				ret.Add( UniXmlBase.GetAssetBundlePath( uniformData.TournamentName, ( int )uniformData.PesTeamId, ( int )uniformData.UniformNo, false, uniformData.UniformPackageId ) );
			}
			else
			{
				ret.Add( UniXmlBase.GetAssetBundlePath( uniformData.TournamentName, ( int )uniformData.PesTeamId, 1, true, uniformData.UniformPackageId ) );
			}
		}
		return ret;
	}

	/// <summary>
	/// Adds obj only if it is not already present, keeping first-seen order; the Contains check
	/// scans the whole list on each call.
	/// </summary>
	private void AddListWithCheck<T>( T obj, List<T> list )
	{
		if( list.Contains( obj ) ){ return; }
		list.Add( obj );
	}

	/// <summary>
	/// Collects every bundle path for the current model without duplicates, starting with the XML
	/// bundles. Then come the common bundle, the uniform texture, the uniform and spike models with
	/// their LOD variants, the face bundles, and the face and hair materials. It reads
	/// _playerModel, so SetModel must have finished first.
	/// </summary>
	public List<string> GetAssetBundleList( uint cardId, uint uniformId, uint socksUniformId, uint mainColorId, uint subColorId, bool isKeeper, bool isCaptain = false )
	{
		List<string> ret = new List<string>();
		List<string> uxlist = GetXmlAssetBundleList( cardId, uniformId, socksUniformId, isKeeper );
		foreach( string xmlAp in uxlist )
		{
			AddListWithCheck<string>( xmlAp, ret );
		}
		AddListWithCheck<string>( PlayerModelConfig.GetCommonAssetBundlePath(), ret );
		Ws.MasterUniform uniformMasterData = Ws.MasterData.Uniform[ uniformId ];
		AddListWithCheck<string>( PlayerUniTexture.GetAssetBundlePath( uniformMasterData.UniformPackageId, ( int )uniformMasterData.PesTeamId, false ), ret );
		AddListWithCheck<string>( _playerModel.GetUniformModelAssetBundlePath(), ret );
		AddListWithCheck<string>( _playerModel.GetUniformLODModelAssetBundlePath(), ret );
		AddListWithCheck<string>( _playerModel.GetSpikeAssetBundlePath(), ret );
		AddListWithCheck<string>( _playerModel.GetSpikeLODAssetBundlePath(), ret );
		// An edit head needs its own face and hair bundles; otherwise the single non-edit face
		// bundle is used.
		if( _playerModel.EditHead != null )
		{
			AddListWithCheck<string>( _playerModel.EditHead.GetFaceAssetBundlePath(), ret );
			AddListWithCheck<string>( _playerModel.EditHead.GetHairAssetBundlePath(), ret );
		}
		else
		{
			AddListWithCheck<string>( _playerModel.GetNonEditFaceAssetBundlePath(), ret );
		}
		AddListWithCheck<string>( _playerModel.GetFaceMaterialAssetBundlePath() , ret );
		AddListWithCheck<string>( _playerModel.GetHairMaterialAssetBundlePath() , ret );
		return ret;
	}
}
