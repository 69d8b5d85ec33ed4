/*
 * Shows the loading spinner only when a Show request survives at least DelayTime (0.5 s) of
 * UpdateDelta ticks; a request cancelled sooner never shows it. Init creates or reuses the single
 * instance that the static Show and Hide route to, and the owner must keep calling UpdateDelta for
 * a pending request to fire.
 */
using UnityEngine;
using match.defines;

namespace match
{
    //==================================================================
    /// 試合のインジケータの表示管理

    class MatchIndicatorMan : System.IDisposable
    {
        bool m_isShown;
        bool m_isRequested;
        float m_delayTimer;
        const float DelayTime = 0.5f;

        MatchIndicatorMan() { }

        static MatchIndicatorMan g_instance;

        static MatchIndicatorMan getInstance()
        {
            return g_instance;
        }

        public void Dispose()
        {
            g_instance = null;
        }

        public void Quit()
        {
            Util.Dispose(ref g_instance);
        }

        public static MatchIndicatorMan Init()
        {
            var instance = g_instance;
            if (instance == null)
            {
                instance = new MatchIndicatorMan();
                g_instance = instance;
            }
            return instance;
        }

        public void UpdateDelta(float deltaTime)
        {
            if (!m_isRequested) { return; }
            m_delayTimer += deltaTime;
            // Example: ticks of 0.2 s reach 0.6 on the third call, which crosses 0.5 and shows the
            // spinner.
            if(m_delayTimer < DelayTime) { return; }
            m_isRequested = false;

            LoadIndicator.Instance.Show(Ws.SpinnerManager.PosType.Center);
            m_isShown = true;
        }

        public static void Show()
        {
            getInstance().show();
        }

        void show()
        {
            if(m_isShown) { return; }

            //ディレイあり
            if (!m_isRequested)
            {
                m_isRequested = true;
                m_delayTimer = 0;
            }
        }

        public static void Hide()
        {
            getInstance().hide();
        }

        void hide()
        {
            // Cleared first so a Hide during the delay cancels a request that is not yet shown.
            m_isRequested = false;
            if (!m_isShown) { return; }
            m_isShown = false;

            LoadIndicator.Instance.Hide();
        }
    }
}
