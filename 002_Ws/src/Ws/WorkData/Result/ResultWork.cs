/*
 * Top-level result node whose nine child properties each build a typed node on first read, with
 * this instance as parent and the property name as key, and then cache it. It reads no scalar keys
 * of its own, so all data is reached through the children; for example, StartMatch leads to
 * StartMatchWork and from there to HomeTeam and AwayTeam.
 */
using System;
using System.Collections.Generic;

/**
* @file
* @brief "result"キー
*/
namespace Ws.WorkData.Result
{
    [Serializable]
    public sealed class ResultWork : WorkNode
    {
        private Ws.WorkData.Result.EndMatch.EndMatchWork _endmatch;

        private Ws.WorkData.Result.StartMatch.StartMatchWork _startmatch;

        private Ws.WorkData.Result.Em.EmWork _em;

        private Ws.WorkData.Result.User.UserWork _user;

        private Ws.WorkData.Result.Mode.ModeWork _mode;

        private Ws.WorkData.Result.Systems.SystemsWork _systems;

        private Ws.WorkData.Result.Match.MatchWork _match;

        private Ws.WorkData.Result.Billing.BillingWork _billing;

        private Ws.WorkData.Result.Loader.LoaderWork _loader;

        public ResultWork()
        {
        }

        /// <summary>
        /// The three constructors match those of every other node here, and the child getters use
        /// only the parent-and-key form.
        /// </summary>
        public ResultWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public ResultWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// Ws.WorkData.Result.EndMatch.EndMatchWork is a separate type from the mode-level
        /// EndMatchWork classes for Tm and Vs.
        /// </summary>
        public Ws.WorkData.Result.EndMatch.EndMatchWork EndMatch { get { return _endmatch != null ? _endmatch : _endmatch = new Ws.WorkData.Result.EndMatch.EndMatchWork(this, "EndMatch"); } }

        public Ws.WorkData.Result.StartMatch.StartMatchWork StartMatch { get { return _startmatch != null ? _startmatch : _startmatch = new Ws.WorkData.Result.StartMatch.StartMatchWork(this, "StartMatch"); } }

        public Ws.WorkData.Result.Em.EmWork Em { get { return _em != null ? _em : _em = new Ws.WorkData.Result.Em.EmWork(this, "Em"); } }

        public Ws.WorkData.Result.User.UserWork User { get { return _user != null ? _user : _user = new Ws.WorkData.Result.User.UserWork(this, "User"); } }

        /// <summary>
        /// Leads to Ws.WorkData.Result.Mode.ModeWork, a different class from the per-team
        /// StartMatch.MatchTeam.ModeWork.
        /// </summary>
        public Ws.WorkData.Result.Mode.ModeWork Mode { get { return _mode != null ? _mode : _mode = new Ws.WorkData.Result.Mode.ModeWork(this, "Mode"); } }

        public Ws.WorkData.Result.Systems.SystemsWork Systems { get { return _systems != null ? _systems : _systems = new Ws.WorkData.Result.Systems.SystemsWork(this, "Systems"); } }

        public Ws.WorkData.Result.Match.MatchWork Match { get { return _match != null ? _match : _match = new Ws.WorkData.Result.Match.MatchWork(this, "Match"); } }

        public Ws.WorkData.Result.Billing.BillingWork Billing { get { return _billing != null ? _billing : _billing = new Ws.WorkData.Result.Billing.BillingWork(this, "Billing"); } }

        public Ws.WorkData.Result.Loader.LoaderWork Loader { get { return _loader != null ? _loader : _loader = new Ws.WorkData.Result.Loader.LoaderWork(this, "Loader"); } }
    }
}  //Result
