/*
 * Binds the native library named goalnet, where each method calls one exported MatchGoalNet
 * function and holds no state on the managed side. The native code keeps the goal net state, which
 * Reset, the two impulse calls and UpdateDelta change and IsMoving reads. The mesh comes back in
 * two steps: get a count, then pass an array of that size to the matching getter. Indices are
 * ushort, so each index can be at most 65535.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
namespace model3d
{
    static class GoalNet
    {
        const string lib = "goalnet";

        [DllImport(lib, EntryPoint = "MatchGoalNetInit")]
        public static extern void Init();

        [DllImport(lib, EntryPoint = "MatchGoalNetQuit")]
        public static extern void Quit();

        [DllImport(lib, EntryPoint = "MatchGoalNetReset")]
        public static extern void Reset();

        /// <summary>
        /// With no MarshalAs attribute, this bool is marshalled by default as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(lib, EntryPoint = "MatchGoalNetIsMoving")]
        public static extern bool IsMoving();

        [DllImport(lib, EntryPoint = "MatchGoalNetUpdateDelta")]
        public static extern void UpdateDelta(float deltaTime);

        [DllImport(lib, EntryPoint = "MatchGoalNetImpulseIn")]
        public static extern void ImpulseIn(float x, float y, float z, float r);

        [DllImport(lib, EntryPoint = "MatchGoalNetImpulseOut")]
        public static extern void ImpulseOut(float x, float y, float z, float r);

        [DllImport(lib, EntryPoint = "MatchGoalNetGetNetVertexCount")]
        public static extern int GetNetVertexCount();

        /// <summary>
        /// The caller allocates this array; [Out] copies what the native code writes back into it,
        /// so size the array from GetNetVertexCount first.
        /// </summary>
        [DllImport(lib, EntryPoint = "MatchGoalNetGetNetVertices")]
        public static extern void GetNetVertices(
            [Out] Vector3[] vertices
        );

        [DllImport(lib, EntryPoint = "MatchGoalNetGetNetST")]
        public static extern void GetNetST(
            [Out] Vector2[] st
        );

        [DllImport(lib, EntryPoint = "MatchGoalNetGetNetIndexCount")]
        public static extern int GetNetIndexCount();

        [DllImport(lib, EntryPoint = "MatchGoalNetGetNetIndices")]
        public static extern void GetNetIndices(
            [Out] ushort[] indices
        );
    }
}
