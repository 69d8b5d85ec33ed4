/*
 * Enumerates what a cut-scene camera track can aim at: the camera, the ball, numbered player slots
 * for the home, away, our, their, in, out, sub and someone groups, referees and scene objects.
 * Values count up from None at zero. The enum is serializable, so inserting or reordering an entry
 * shifts every later value up to TheirTeamSomeone11 and changes what stored data means.
 */
using UnityEngine;

namespace match.cutscene
{
    /// <summary>
    /// カットシーン中にカメラが対象とするターゲット.
    /// </summary>
    [System.Serializable]
    internal enum CutSceneTrackTarget
    {
        None,
		Camera,
		Ball,
		/// <summary>
		/// Each numbered group holds eleven consecutive values, so PlayerHome1 plus 10 gives
		/// PlayerHome11.
		/// </summary>
		PlayerHome1,
		PlayerHome2,
		PlayerHome3,
		PlayerHome4,
		PlayerHome5,
		PlayerHome6,
		PlayerHome7,
		PlayerHome8,
		PlayerHome9,
		PlayerHome10,
		PlayerHome11,
		PlayerAway1,
		PlayerAway2,
		PlayerAway3,
		PlayerAway4,
		PlayerAway5,
		PlayerAway6,
		PlayerAway7,
		PlayerAway8,
		PlayerAway9,
		PlayerAway10,
		PlayerAway11,
        OurTeam1,
        OurTeam2,
        OurTeam3,
        OurTeam4,
        OurTeam5,
        OurTeam6,
        OurTeam7,
        OurTeam8,
        OurTeam9,
        OurTeam10,
        OurTeam11,
        TheirTeam1,
        TheirTeam2,
        TheirTeam3,
        TheirTeam4,
        TheirTeam5,
        TheirTeam6,
        TheirTeam7,
        TheirTeam8,
        TheirTeam9,
        TheirTeam10,
        TheirTeam11,
        In1,
        In2,
        In3,
        In4,
        In5,
        In6,
        In7,
        In8,
        In9,
        In10,
        In11,
        Out1,
        Out2,
        Out3,
        Out4,
        Out5,
        Out6,
        Out7,
        Out8,
        Out9,
        Out10,
        Out11,
        Target,
        Sub1,
		Sub2,
		Sub3,
		Sub4,
		Sub5,
		Sub6,
		Sub7,
		Sub8,
		Sub9,
		Sub10,
		Sub11,
		/// <summary>
		/// There are only three referee slots, unlike the eleven-slot player groups.
		/// </summary>
		Referee1,
		Referee2,
		Referee3,
        OurTeamSomeone1,
        OurTeamSomeone2,
        OurTeamSomeone3,
        OurTeamSomeone4,
        OurTeamSomeone5,
        OurTeamSomeone6,
        OurTeamSomeone7,
        OurTeamSomeone8,
        OurTeamSomeone9,
        OurTeamSomeone10,
        OurTeamSomeone11,
        TheirTeamSomeone1,
        TheirTeamSomeone2,
        TheirTeamSomeone3,
        TheirTeamSomeone4,
        TheirTeamSomeone5,
        TheirTeamSomeone6,
        TheirTeamSomeone7,
        TheirTeamSomeone8,
        TheirTeamSomeone9,
        TheirTeamSomeone10,
        TheirTeamSomeone11,
        /// <summary>
        /// Object0 is pinned at 0x4000, so Object0 to Object20 keep the values 16384 to 16404
        /// however the entries above them change.
        /// </summary>
        Object0 = 0x4000,
		Object1,
		Object2,
		Object3,
		Object4,
		Object5,
		Object6,
		Object7,
		Object8,
		Object9,
		Object10,
		Object11,
		Object12,
		Object13,
		Object14,
		Object15,
		Object16,
		Object17,
		Object18,
		Object19,
		Object20,
    };

}
