/*
 * Extension helpers for finding a MatchWork in the EM match collection by EM id, key position or
 * group id, and for telling event matches from the normal one and picking the matching title text.
 */
using System;
using System.Linq;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;
using Ws.WorkData.Mode.Em;

internal static class ExEmMtachWork
{
    /// <summary> EM_ID でのMatchWorkの検索 </summary>
    public static MatchWork SearchMatch( this WorkNodeDic<MatchWork> matches , uint emId ) {
        // Linear scan that returns the first match with this EmId, or null when none has it.
        foreach( var match in matches ) {
            if( match.EmId == emId ) {
                return match;
            }
        }
        return null;
    }

    /// <summary> indexでのMatchWorkの検索 </summary>
    public static MatchWork GetMatchFromIndex( this WorkNodeDic<MatchWork> matches , int index ) {

        // The index counts positions in the key list, so the result follows the key order rather
        // than any id; an index outside 0..Count-1 gives null.
        var keys = matches.GetKeys();
        if( index >= 0 && index < keys.Count ) {
            return matches[keys[index]];
        }
        return null;
    }

    /// <summary> MasterEmMatch.EmMatchGroupId でのMatchWorkの検索 </summary>
    public static MatchWork GetMatchFromGroupId( this WorkNodeDic<MatchWork> matches , uint groupId ) {
        // A group id of 0 is treated as no group and never matches.
        if( groupId == 0 ) {
            return null;
        }

        foreach( var match in matches ) {
            if( match.EmMatchGroupId == groupId ) {
                return match;
            }
        }
        return null;
    }

    /// <summary> イベントマッチかどうか </summary>
    public static bool IsEventMatch( this MatchWork match ) {
        // Only EmId 1 counts as the normal match; every other id, including 0, is an event match.
        return match.EmId != 1;
    }

    /// <summary> マッチ名を取得 </summary>
    public static string GetMatchTitle( this MatchWork match ) {
        return TextResources.GetText( match.IsEventMatch() ? "TXT_TB__MATCH_EVENT" : "TXT_TB__MATCH_NORMAL" );
    }
}
