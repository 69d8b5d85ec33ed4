/*
 * Plain data holders: each CardElm describes one team member's card, owner and formation slot, and
 * WorkData gathers the team name, emblem, formation, caution flag and card list that the display
 * is built from.
 */
using System.Collections.Generic;

namespace TBOwnTeamDisplay
{
	/// <summary>
	/// カード情報.
	/// </summary>
	public class CardElm
	{
		public bool		isMine{get;set;}
		public uint		cardId{get;set;}
		public bool		isKira{get;set;}
		public uint		epLv{get;set;}
		public string	userName{get;set;}
		public uint		posIndex{get;set;}
	}

	/// <summary>
	/// 表示用データ.
	/// </summary>
	public class WorkData
	{
		public List<CardElm>	cardList = new List<CardElm>();
		public string	teamName{get;set;}
		public uint		teamEmblemId{get;set;}
		public uint		formationId{get;set;}
		public bool		dispCaution{get;set;}
	}
}
