using System;
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// リーグデッキ情報取得結果
    /// </summary>
    [Serializable]
    public sealed class GetLeagueDeckWork : WorkNode
    {
        /// <summary>
        /// デッキ
        /// </summary>
        private DeckWork _deck;
        /// <summary>
        /// カード
        /// </summary>
        private WorkNodeDic<CardWork> _cards;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetLeagueDeckWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetLeagueDeckWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetLeagueDeckWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// デッキ
        /// </summary>
        public DeckWork Deck { get { return _deck ?? (_deck = new DeckWork(this, "Deck")); } }
        /// <summary>
        /// カード
        /// </summary>
        public WorkNodeDic<CardWork> Cards { get { return _cards ?? (_cards = new WorkNodeDic<CardWork>(this, "Cards")); } }
    }
}
