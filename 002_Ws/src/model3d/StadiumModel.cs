/*
 * Builds a stadium under this object as an asynchronous task. CreateAsync clears any earlier
 * build, copies the config and runs the create coroutine. That coroutine initialises the task and
 * mount managers, mounts four dependency bundles chosen from the stadium ID and a day/night
 * suffix, and optionally loads a billboard texture and a pitch material config. It then loads a
 * package asset and instantiates each of its prefabs. Each instance gets its shaders replaced and
 * its layer and light culling matched to this object, then receives the billboard image and pitch
 * textures through one-shot setters. OnDestroy releases resources and, once a build has started,
 * shuts the managers down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using waitable_task;
using mount_man;
using Profile = match.Profile;
using GameObjectEx = match.GameObjectEx;

namespace model3d
{
    /// <summary>
    /// スタジアムモデル
    /// </summary>
    sealed class StadiumModel : Model3DMonoBehaviour
    {
        const string BaseDir = "Assets/BundleData/3d/stadium/";

        /// <summary>
        /// The build currently running. It is disposed by deleteResources, both before a new build
        /// and on destruction.
        /// </summary>
        Task m_task;
        /// <summary>
        /// Set only after create has called both Init methods, so OnDestroy calls the matching Quit
        /// methods only when their Init ran.
        /// </summary>
        bool m_started;
        CSDEF.MATCH3D.PERIOD_OF_TIME m_selectedTime;

        /// <summary>
        /// Tags assigned to the stadium folders in ResidentResourceMan. Asset paths under each
        /// folder resolve to that tag's separate cache.
        /// </summary>
        public const string TAG_BILLBOARD = "stadium/billboard";
        public const string TAG_PITCH = "stadium/pitch";
        public const string TAG_PACKAGE = "stadium/package";

        /// <summary>
        /// 選択された時間
        /// </summary>
        public CSDEF.MATCH3D.PERIOD_OF_TIME SelectedTime
        {
            // While unset (NONE), the first read picks DAY or NIGHT with equal odds, because
            // Random.Range(0, 2) returns 0 or 1. That choice is returned on every later read until
            // the setter replaces it.
            get
            {
                if (m_selectedTime == CSDEF.MATCH3D.PERIOD_OF_TIME.NONE)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        m_selectedTime = CSDEF.MATCH3D.PERIOD_OF_TIME.DAY;
                    }
                    else
                    {
                        m_selectedTime = CSDEF.MATCH3D.PERIOD_OF_TIME.NIGHT;
                    }
                }
                return m_selectedTime;
            }
            set
            {
                m_selectedTime = value;
            }
        }

        /// <summary>
        /// Passes true so child objects are not destroyed individually; they go away together with
        /// this object.
        /// </summary>
        void OnDestroy()
        {
            deleteResources(true);

            if (m_started)
            {
                // マウントマンを切断する
                MountMan.Quit();

                // タスクマンを切断する
                TaskManComponent.Quit();
            }
        }

        /// <summary>
        /// Shared teardown used in two cases. A rebuild passes false, which also destroys the
        /// previous stadium children. Destruction passes true. Both cases unregister from
        /// OnDestroyMan.
        /// </summary>
        void deleteResources(bool isDestroy)
        {
            Util.Dispose(ref m_task);

            // レンダラーのリソースを削除する
            MonoBehaviourEx.DestroyRendererResources(this);

            // 子オブジェクトを削除する
            if (!isDestroy)
            {
                // Unity's Destroy takes effect at the end of the frame, so the transform can be
                // iterated while children are queued for destruction.
                foreach (Transform child in transform)
                {
                    Destroy(child.gameObject);
                }
            }

            // 破壊時イベントレシーバから切断する
            ondestroyman.OnDestroyMan.SubOnDestroy(this);
        }

        /// <summary>
        /// 生成する
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public Task CreateAsync(StadiumModelConfig config)
        {
            // Clears the previous build first. The OnDestroy registration removed there is added
            // again just below.
            deleteResources(false);

            // 破壊時イベントレシーバに登録する
            ondestroyman.OnDestroyMan.AddOnDestroy(this, OnDestroy);

            if (config != null)
            {
                config = Instantiate(config); // NOTE: 処理途中で設定を破棄する可能性があるので複製する。
            }
            else
            {
                config = ScriptableObject.CreateInstance<StadiumModelConfig>(); // NOTE: デフォルトInspector値を反映する。
            }

            // Runs create with the private config copy. The continuation hands that copy to
            // Util.Dispose once the task continues.
            m_task = Task.Run(create, config);
            m_task.ContinueWith(task =>
            {
                Util.Dispose(ref config);
            });
            return m_task;
        }

        /// <summary>
        /// Coroutine body of the build, which yields Task.Wait on each asynchronous step in turn.
        /// </summary>
        IEnumerator<object> create(StadiumModelConfig config)
        {
            // プロファイラの初期化
            var pp = new Profile(10, "StadiumModel");

            // タスクマンを初期化する
            TaskManComponent.Init();

            // マウント管理者を作成する
            MountMan.Init();

            // Set only after both Init calls, so the Quit calls in OnDestroy always pair with an
            // Init.
            m_started = true;

            // フォルダタグを設定する
            resident_man.ResidentResourceMan.SetTag(BaseDir + "billboard/Textures/", TAG_BILLBOARD);
            resident_man.ResidentResourceMan.SetTag(BaseDir + "pitch/", TAG_PITCH);
            resident_man.ResidentResourceMan.SetTag(BaseDir + "package/", TAG_PACKAGE);

            string name = config.StadiumID;
            string audience = string.Format("{0}_{1}_{2}_{3}", config.Audience[0].Volume, config.Audience[0].Kind, config.Audience[1].Volume, config.Audience[1].Kind);
            audience = "00000000";
            CSDEF.MATCH3D.PERIOD_OF_TIME time = config.PeriodOfTime;
            // A config time of NONE falls back to SelectedTime, which picks randomly if nothing is
            // chosen yet. DAY maps to the suffix d, NIGHT to n, and any other value to d.
            if (time == CSDEF.MATCH3D.PERIOD_OF_TIME.NONE)
            {
                time = SelectedTime;
            }
            string tz;
            switch (time)
            {
                case CSDEF.MATCH3D.PERIOD_OF_TIME.DAY:
                    tz = "d";
                    break;
                case CSDEF.MATCH3D.PERIOD_OF_TIME.NIGHT:
                    tz = "n";
                    break;
                default:
                    tz = "d";
                    break;
            }

            // 依存マウントする
            const string commonPath = "ws/ma/mama";
            const string common1Path = "ws/3d/3dst";
            // For example, StadiumID st029 at night gives ws/3d/3dst_st029 and then
            // ws/3d/3dst_st029_n.
            var common2Path = "ws/3d/3dst_" + name;
            var common3Path = string.Format("{0}_{1}", common2Path, tz);
            // The using blocks keep all four mount handles for the whole build and dispose them
            // when the coroutine ends, including on yield break.
            using (var mount = MountMan.MountDependencyAsync(commonPath, Priority.Normal))
            using (var mount2 = MountMan.MountDependencyAsync(common1Path, Priority.Normal))
            using (var mount3 = MountMan.MountDependencyAsync(common2Path, Priority.Normal))
            using (var mount4 = MountMan.MountDependencyAsync(common3Path, Priority.Normal))
            {
                // The mounts are awaited in order: the shared bundle, the 3dst bundle, the stadium
                // bundle, then the stadium-plus-time bundle.
                yield return Task.Wait(mount.MountTask);
                yield return Task.Wait(mount2.MountTask);
                yield return Task.Wait(mount3.MountTask);
                yield return Task.Wait(mount4.MountTask);

                // 見た目の設定を読み込む

                // 電光掲示板の画像
                Texture2D billboardTex = null;
                // An empty name leaves billboardTex null. For a name abc, the asset path abc is
                // loaded from bundle ws/3d/3dbi_abc.
                if (!string.IsNullOrEmpty(config.BillboardTexture))
                {
                    var texName = config.BillboardTexture;
                    var assetBundlePath_ = string.Format("ws/3d/3dbi_{0}", texName);
                    var assetPath = string.Format(texName);
                    using (var task = loadAssetAsync<Texture2D> (assetBundlePath_, assetPath)) {
						yield return Task.Wait (task);
                        billboardTex = task.Result;
					}
                }

                // 芝生のマテリアル
                StadiumPitchMaterialConfig pitchMaterial = null;
                // For a name g1, the asset Assets/BundleData/3d/stadium/pitch/g1/g1.asset is
                // loaded from bundle ws/3d/3dpm_g1. That path falls under the TAG_PITCH folder.
                if (!string.IsNullOrEmpty(config.PitchMaterial))
                {
                    var texName = config.PitchMaterial;
                    var assetBundlePath_ = string.Format("ws/3d/3dpm_{0}", texName);
                    var pitchPath = BaseDir + "pitch/";
                    var assetPath = pitchPath + texName + "/" + texName + ".asset";
                    using (var task = loadAssetAsync<StadiumPitchMaterialConfig> (assetBundlePath_, assetPath)) {
						yield return Task.Wait (task);
                        pitchMaterial = task.Result;
					}
                }

                // スタジアムモデルのパッケージ
                var assetBundlePath = string.Format("{0}_{1}", common3Path, audience);
                var packagePath = BaseDir + "package/" + name + "_" + tz + "_" + audience + ".asset";
                using (var packageAsset = MountMan.MountAndLoadAssetAsync (assetBundlePath, packagePath, Priority.Normal)) {
					yield return Task.Wait (packageAsset);
					var packageConfig = packageAsset.Result as StadiumModelPackageConfig;
					// A missing package, or one of the wrong type, ends the build with no stadium
					// created.
					if (packageConfig == null) {
						yield break;
					}
					// Null prefab entries are skipped. A failed instantiation stops the loop, and
					// instances already parented stay in place.
					foreach (var prefab in packageConfig.Prefabs) {
                        if (prefab == null) {
                            continue;
                        }
						var stadium = createStadium (prefab);
						if (stadium == null) {
							yield break;
						}

                        // レイヤを設定する
                        GameObjectEx.SetLayerRecurcively(stadium, gameObject.layer);

                        // 親に連結する
                        stadium.transform.SetParent(transform, false);

                        // ライトのカリングをシーンに設定する
                        var lights = stadium.GetComponentsInChildren<Light>();
						foreach (var light in lights) {
							// Each light then affects only this object's layer; for example, layer
							// 8 gives the mask 1 << 8 = 256.
							light.cullingMask = 1 <<  gameObject.layer;
						}

                        // 電光掲示板
                        var billboard = stadium.GetComponentInChildren<StadiumBillboardComponent>();
                        if (billboard != null)
                        {
                            // Assigning performs the one-shot image swap, which also destroys the
                            // billboard component. This happens even when billboardTex is null.
                            billboard.Texture = billboardTex;
                        }

                        // 芝生
                        if (pitchMaterial != null)
                        {
                            var pitch = stadium.GetComponentInChildren<StadiumPitchComponent>();
                            if (pitch != null)
                            {
                                pitch.Material = pitchMaterial;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps loadAssetAsyncTask in a typed task. Its Result is null when the loaded asset is
        /// not a T.
        /// </summary>
        Task<T> loadAssetAsync<T>(string assetBundlePath, string assetPath) where T : UnityEngine.Object
        {
            return Task<T>.Run(this, loadAssetAsyncTask<T>(assetBundlePath, assetPath));
        }

        IEnumerator<object> loadAssetAsyncTask<T>(string assetBundlePath, string assetPath) where T : UnityEngine.Object
        {
            using (var asset = MountMan.MountAndLoadAssetAsync(assetBundlePath, assetPath, Priority.Normal))
            {
                yield return Task.Wait(asset);
                var tex = asset.Result as T;

				yield return Task<T>.Return(tex);
            }
        }

        /// <summary>
        /// Returns null for a null prefab or a failed instantiation. Otherwise it returns the new
        /// root, which is not yet parented or layered.
        /// </summary>
        GameObject createStadium(GameObject prefab)
        {
            if (prefab == null)
            {
                return null;
            }

            // インスタンスを作成する
            var instance = Instantiate(prefab);
            if (instance == null)
            {
                return null;
            }

            // シェーダを通常シェーダに置き換える
            var renderers = instance.GetComponentsInChildren<Renderer>();
            // Works on sharedMaterials, so each shader replacement is made on the shared material
            // objects rather than on per-renderer copies.
            foreach (var renderer in renderers)
            {
                var materials = renderer.sharedMaterials;
                if (materials != null)
                {
                    foreach (var material in materials)
                    {
                        if (material == null)
                        {
                            continue;
                        }
                        material.shader = Util.GetShader(material.shader);
                    }
                    renderer.sharedMaterials = materials;
                }
            }

            Util.DeleteTransformNode(instance.transform);

            return instance;
        }
    }
}
