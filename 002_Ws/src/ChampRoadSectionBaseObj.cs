/*
 * Fills a scroll content with section plates and forwards clicks to the scene root. Start finds
 * the root with Ws.Util.GetRootObject and hooks the BtnBack child. SetupSectionPlate creates
 * plates and fits the content height to them. Clicks go to the root through SendMessage by method
 * name, where ChampRoadSectionController has matching private methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChampRoadSectionBaseObj : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private GameObject m_SectionPrefab;

    private GameObject m_CtrlObj;

    // Use this for initialization
    void Start ()
    {
        this.m_CtrlObj = Ws.Util.GetRootObject(this.gameObject);

        Button btnBack = this.transform.FindChild ("BtnBack").GetComponent<Button>();
        if (btnBack != null)
        {
            btnBack.onClick.AddListener(() => this.onClickBackButton());
        }
    }

    public void SetupSectionPlate (int selectedId)
    {
        // The int overload of Random.Range excludes its upper bound, giving 1 to 3 plates.
        int numChildBase = UnityEngine.Random.Range (1, 4);

        this.m_Content.transform.DetachChildren ();

        for (int i = 0; i < numChildBase; i++)
        {
            GameObject sectionObjBase = GameObject.Instantiate (m_SectionPrefab, this.m_Content.transform, false);
            // The Button can sit on a child of the plate, unlike league plates, where it sits on
            // the root.
            Button btnBase = sectionObjBase.GetComponentInChildren<Button> ();
            // Each lambda captures its own copy, so every plate reports its own 1-based id.
            int btnIdBase = i + 1;
            btnBase.onClick.AddListener (() => this.onClickSectionPlate (btnIdBase));
        }

        float resizeY = 0;
        if (numChildBase > 0)
        {
            RectTransform baseRt = m_SectionPrefab.GetComponent<RectTransform> ();
            VerticalLayoutGroup layout = m_Content.GetComponent<VerticalLayoutGroup> ();

            // height * num + space (panel num)
            resizeY = (baseRt.rect.height * numChildBase + layout.spacing * (numChildBase - 1));
            resizeY += (baseRt.rect.height * 0.1F);

            RectTransform contentRt = m_Content.GetComponent<RectTransform> ();
            Vector2 sizeDelta = contentRt.sizeDelta;
            contentRt.sizeDelta = new Vector2 (sizeDelta.x, resizeY);
        }
    }

    private void onClickSectionPlate(int id)
    {
        Debug.Log ("SectionPlate clicked Id=" + id);
        // DontRequireReceiver keeps SendMessage from raising an error if the root lacks the
        // method.
        this.m_CtrlObj.SendMessage("onClickSectionPlate", id, SendMessageOptions.DontRequireReceiver);
    }

    private void onClickBackButton()
    {
        // 戻るボタンイベント通知
        Debug.Log ("onClickBackButton");
        this.m_CtrlObj.SendMessage("onClickBackButton", SendMessageOptions.DontRequireReceiver);
    }
}
