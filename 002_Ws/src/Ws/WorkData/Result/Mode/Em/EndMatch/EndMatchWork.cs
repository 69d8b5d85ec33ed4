/*
 * Gathers what an Em match end returns: four reward nodes and a collection of OtherUserWork
 * entries for support suggestions. Every child is created lazily on first property access, with
 * this node as parent and the property name as key, then cached. Repeated reads therefore return
 * the same wrapper.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;
using Ws.WorkData.Result.Common;

namespace Ws.WorkData.Result.Mode.Em.EndMatch
{
	[System.Serializable]
	public sealed class EndMatchWork : WorkNode
	{
		private EpRewardWork _epreward;
		private ExpRewardWork _expreward;
		private EppRewardWork _eppreward;
		private StoreCoinRewardWork _storecoinreward;
		private WorkNodeDic< OtherUserWork> _supportsuggests;


		//========================================================================
		public EndMatchWork() { }
		public EndMatchWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public EndMatchWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public EpRewardWork EpReward				{ get { return _epreward		?? ( _epreward = new EpRewardWork( this, "EpReward" ) ); } }
		public ExpRewardWork ExpReward				{ get { return _expreward		?? ( _expreward = new ExpRewardWork( this, "ExpReward" ) ); } }
		public EppRewardWork EppReward				{ get { return _eppreward		?? ( _eppreward = new EppRewardWork( this, "EppReward" ) ); } }
		public StoreCoinRewardWork StoreCoinReward	{ get { return _storecoinreward	?? ( _storecoinreward = new StoreCoinRewardWork( this, "StoreCoinReward" ) ); } }
		/// <summary>
		/// SupportSuggests is a keyed collection rather than a single node, so it can hold several
		/// suggested users under one key.
		/// </summary>
		public WorkNodeDic< OtherUserWork> SupportSuggests { get { return _supportsuggests ?? ( _supportsuggests = new WorkNodeDic< OtherUserWork>( this, "SupportSuggests" ) ); } }
	}
}
