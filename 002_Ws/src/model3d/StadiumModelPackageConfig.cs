/*
 * Asset listing the prefabs that StadiumModel instantiates in order, skipping null entries, for
 * one stadium, time and audience combination.
 */
using System;
using UnityEngine;

namespace model3d
{
    /// <summary>
    /// スタジアムモデルパッケージコンフィグ
    /// </summary>
    [CreateAssetMenu(fileName = "new - PlayerModelPackageConfig", menuName = "Wscs/Model3D/設定/スタジアムモデルパッケージ")]
    sealed class StadiumModelPackageConfig : ScriptableObject, IDisposable
    {
        public GameObject[] Prefabs;

        public void Dispose()
        {
        }
    }
}
