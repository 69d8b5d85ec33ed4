/*
 * Shows a download indicator in one of two forms, driven by a small state machine that Update
 * advances each frame. ShowSimple and ShowComplex reset the view and request showing. The panel
 * appears only once AsBundleManager reports NeedDownload. In complex mode a slider gives paced
 * progress toward the rough request count: completed loads reported through
 * ILoadRequestHandler.OnRemove let it advance, with occasional random nudges. Hide requests
 * closing, and the object deactivates itself once the Hided state is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using AssetBundles;
using Ws;

public class DownloadingViewController : MonoBehaviour, ILoadRequestHandler {
    [SerializeField]
    private GameObject m_Simple;
    [SerializeField]
    private GameObject m_Complex;
    [SerializeField]
    private Slider m_ComplexSlider;

    private State m_State;
    private bool  m_IsSimple;

    //他国対応
    private int     m_RoughCount;
    private int     m_ComplexNum;
    private int     m_ComplexDen;
    private int     m_NotChangedCount = 0;
    /// <summary>
    /// Fraction of the slider maximum that counted progress may reach. ShowComplex replaces it with
    /// a random value from 0.91 to 0.98.
    /// </summary>
    private float   m_StopRate = 0.95f;

    void Start() {
        init();
    }

    private void init() {
        this.gameObject.SetActive(true);
        m_Simple.SetActive(false);
        m_Complex.SetActive(false);

        m_State = State.Hided;
        m_IsSimple = true;

        //他国対応
        m_RoughCount=0;
        m_ComplexNum=0;
        m_ComplexDen=0;
    }

    public void ShowSimple() {
        // init reactivates the object. This is needed because Update deactivates it in the Hided
        // state, and an inactive object gets no Update calls.
        init();
        m_IsSimple = true;
        m_State = State.ReqShow;
    }

    //他国対応
    public void ShowComplex(int rough_count) {
        init();
        m_IsSimple = false;
        m_State = State.ReqShow;
        m_RoughCount = rough_count;
        // For example, with rough_count 100 and a stop rate of 0.95, counted progress halts at 95.
        m_StopRate = UnityEngine.Random.Range(0.91f, 0.98f);
        m_ComplexSlider.maxValue = (float)m_RoughCount;
        m_ComplexSlider.value=0.0f;
    }
    public void Hide() {
        m_State = State.ReqHide;
    }

    void Update() {
        if (m_IsSimple) {
            UpdateSimple();
        } else {
            UpdateComplex();
        }

        if (m_State == State.Hided) {
            this.gameObject.SetActive(false);
        }
    }

    private void UpdateSimple() {
        switch (m_State) {
        case State.Hided:
            break;
        case State.ReqShow:
            if (SingletonMonoBehaviour<AsBundleManager>.Instance.NeedDownload) {
                //AsBundleManager.InstanceがNeedDownloadを持つのがおかしい仕様
                m_Simple.SetActive(true);
                m_State = State.Shown;
            }
            break;
        case State.Shown:
            break;
        case State.ReqHide:
            m_Simple.SetActive(false);
            m_State = State.Hided;
            break;
        }
    }
        //他国対応
    private void UpdateComplex() {
        switch (m_State) {
        case State.Hided:
            break;
        case State.ReqShow:
            if (SingletonMonoBehaviour<AsBundleManager>.Instance.NeedDownload) {
                //AsBundleManager.InstanceがNeedDownloadを持つのがおかしい仕様
                m_Complex.SetActive(true);
                m_State = State.Shown;
            }
            break;
        case State.Shown:
            // Moves at most one step per frame, only while the slider is behind the completed
            // count and below the stop point. Otherwise the idle counter grows.
            if(m_ComplexNum > m_ComplexSlider.value) {
                if(m_ComplexSlider.maxValue * m_StopRate > m_ComplexSlider.value) {
                    m_ComplexSlider.value+=1.0f;
                    m_NotChangedCount = 0;
                } else {
                    m_NotChangedCount++;
                }
            } else {
                m_NotChangedCount++;
            }

            // After a random threshold of 60 to 300 idle frames, a forced step happens when a
            // random number exceeds (1 - progress)^2. For example, at half progress the chance is
            // 1 - 0.25 = 0.75 per frame, so the bar keeps creeping even without new completions.
            if( m_NotChangedCount > UnityEngine.Random.Range(60f, 300f) &&  Math.Pow((1f - m_ComplexSlider.value / m_ComplexSlider.maxValue), 2f) < UnityEngine.Random.value) {
                m_ComplexSlider.value+=1.0f;
                m_NotChangedCount = 0;
            }
            break;
        case State.ReqHide:
            // Before hiding, the slider fills in steps of |rough - completed| / 5 + 1, using
            // integer division. For example, with 100 and 40 it moves 13 per frame.
            if(m_ComplexSlider.value >= m_ComplexSlider.maxValue) {
                m_Complex.SetActive(false);

                m_State = State.Hided;
            } else {
                m_ComplexSlider.value+= Math.Abs(m_RoughCount - m_ComplexNum)/5+ 1;
            }
            break;
        }
    }

    private void onHided() {
        this.gameObject.SetActive(false);
    }

    #region ILoadRequestHandler

    //他国対応
    void ILoadRequestHandler.OnAdd() {
        if(m_IsSimple) {
            return;
        }
        // Only the complex view counts requests. Calls in simple mode leave both counters
        // unchanged.
        m_ComplexDen++;
    }

    //他国対応
    void ILoadRequestHandler.OnRemove() {
        if(m_IsSimple) {
            return;
        }
        m_ComplexNum++;
    }

    //他国対応
    void ILoadRequestHandler.OnClear() {
        if(m_IsSimple) {
            return;
        }
    }
    #endregion
    private enum State {
        Hided,
        ReqShow,
        Shown,
        ReqHide,
    }
}
