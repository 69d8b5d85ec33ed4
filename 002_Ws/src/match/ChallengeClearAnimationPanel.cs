/*
 * Builds the challenge-clear animation panel from a config asset. It keeps its own copy of the
 * config, instantiates the panel prefab and forwards each frame's update to the prefab's animation
 * component. When a match scene object exists, the panel is put on that scene's overlap layer.
 * Otherwise values are bound into it and it is registered with the panel manager on its own layer.
 * Dispose destroys the panel object and releases the copied config.
 */
using System;
using UnityEngine;

namespace match
{
    namespace panel
    {
        /// <summary>
        /// パネル拡張インターフェース
        /// </summary>
        internal class ChallengeClearAnimationPanel :  IPanel, IDisposable
        {
            private MatchPanelChallengeClearAnimationConfig _Config;
            private GameObject _Panel;
            private MatchPanelChallengeClearAnimationPanelComponent _Component;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ChallengeClearAnimationPanel(MatchPanelChallengeClearAnimationConfig config)
            {
                // The panel keeps its own instance of the config, and Dispose releases that
                // instance.
                _Config = MonoBehaviour.Instantiate(config);
                ValueBinder binder = MatchPanelMan.ValueBinder;

                binder.ResetAllTarget();

                GameObject go = MonoBehaviour.Instantiate(config.Panel);
                _Component = go.GetComponent<MatchPanelChallengeClearAnimationPanelComponent>();
                // Without the expected component, the prefab copy is destroyed and construction
                // stops, so _Panel stays null and Enable stays false.
                if (_Component == null) {
                    UnityEngine.Object.Destroy(go);
                    return;
                }

                var sceneObj = MonoBehaviour.FindObjectOfType<MatchScene.MatchSceneBaseObj>();
                // Only one placement path runs, so in the scene case the panel is neither
                // value-bound nor added to the panel manager.
                if (sceneObj)
                {
                    sceneObj.SetObjLayer(ref go, MatchScene.LAYER.OVERLAP);
                }
                else
                {
                    binder.BindValue(go);
                    MatchPanelMan.AddUI(PanelLayer.ChallengeClearAnimation, this, go);
                }
                _Panel = go;

                this.Enable = true;
            }

            #region IDisposable

            public void Dispose()
            {
                Util.Dispose(ref _Panel);
                Util.Dispose(ref _Config);
            }

            #endregion IDisposable
        
            #region IPanel

            public bool Enable
            {
                get;
                set;
            }

            public void OnBeforeDisable()
            {
            }

            public void UpdateDelta(float deltaTime)
            {
                // Nothing runs if construction stopped before a component was found.
                if (_Component != null)
                {
                    _Component.UpdateDelta(deltaTime);
                }
            }

            #endregion IPanel
        }
    }
}
