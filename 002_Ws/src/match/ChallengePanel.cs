/*
 * Creates the challenge panel from a config asset. It keeps a copy of the config, instantiates the
 * panel prefab, sets up its component, binds values into it and registers it with the panel
 * manager on the challenge layer. Frame updates are ignored, and only the disable notice is passed
 * on to the component.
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
        internal class ChallengePanel : MatchPanel, IPanel, IDisposable
        {
            private MatchPanelChallengeConfig _Config;
            private GameObject _Panel;
            private MatchPanelChallengePanelComponent _Component;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ChallengePanel(MatchPanelChallengeConfig config)
            {
                _Config = MonoBehaviour.Instantiate(config);
                ValueBinder binder = MatchPanelMan.ValueBinder;

                binder.ResetAllTarget();

                GameObject go = MonoBehaviour.Instantiate(config.Panel);
                _Component = go.GetComponent<MatchPanelChallengePanelComponent>();
                // A prefab without the component is destroyed and construction stops, so Enable is
                // left false.
                if (_Component == null) {
                    UnityEngine.Object.Destroy(go);
                    return;
                }

                // The component is set up before values are bound into the object and before the
                // panel manager receives it.
                _Component.SetUp();
                binder.BindValue(go);
                MatchPanelMan.AddUI(PanelLayer.Challenge, this, go);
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
                _Component.OnBeforeDisable();
            }

            public void UpdateDelta(float deltaTime)
            {
            }

            #endregion IPanel
        }
    }
}
