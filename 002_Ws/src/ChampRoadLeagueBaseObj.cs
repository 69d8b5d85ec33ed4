/*
 * Fills a scroll content with league plates and forwards clicks to the scene root. Start finds the
 * root with Ws.Util.GetRootObject and hooks the BtnBack child. SetupLeaguePlate creates plates and
 * sets the content height to fit them. Clicks go to the root through SendMessage by method name,
 * where ChampRoadLeagueController has private methods with matching names.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChampRoadLeagueBaseObj : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private GameObject m_LeaguePrefab;

    private GameObject m_CtrlObj;

    // Use this for initialization
    void Start ()
    {
        this.m_CtrlObj = Ws.Util.GetRootObject(this.gameObject);

        // FindChild looks only at direct children, so BtnBack must sit directly under this object.
        Button btnBack = this.transform.FindChild ("BtnBack").GetComponent<Button>();
        if (btnBack != null)
        {
            btnBack.onClick.AddListener(() => this.onClickBackButton());
        }
    }

    public void SetupLeaguePlate (int selectedId)
    {
        // The int overload of Random.Range excludes its upper bound, giving 2 to 6 plates.
        int numChildBase = UnityEngine.Random.Range (2, 7);

        this.m_Content.transform.DetachChildren ();

        for (int i = 0; i < numChildBase; i++)
        {
            GameObject leagueObj = GameObject.Instantiate (m_LeaguePrefab, this.m_Content.transform, false);
            Button btn = leagueObj.GetComponent<Button> ();
            // A local copy gives each lambda its own id; capturing i directly would hand every
            // button the value i has after the loop.
            int btnId = i + 1;
            btn.onClick.AddListener (() => this.onClickLeaguePlate (btnId));
        }
        
        float resizeY = 0;
        if (numChildBase > 0)
        {
            RectTransform baseRt = m_LeaguePrefab.GetComponent<RectTransform> ();
            VerticalLayoutGroup layout = m_Content.GetComponent<VerticalLayoutGroup> ();

            // height * num + space (panel num)
            resizeY = (baseRt.rect.height * numChildBase + layout.spacing * (numChildBase - 1));
            resizeY += (baseRt.rect.height * 0.1F);

            RectTransform contentRt = m_Content.GetComponent<RectTransform> ();
            Vector2 sizeDelta = contentRt.sizeDelta;
            contentRt.sizeDelta = new Vector2 (sizeDelta.x, resizeY);
        }
    }

    private void onClickLeaguePlate(int id)
    {
        Debug.Log ("LeaguePlate clicked Id=" + id);
        // DontRequireReceiver keeps SendMessage from logging an error when the root has no
        // matching method.
        this.m_CtrlObj.SendMessage("onClickLeaguePlate", id, SendMessageOptions.DontRequireReceiver);
    }

    private void onClickBackButton()
    {
        // 戻るボタンイベント通知
        Debug.Log ("onClickBackButton");
        this.m_CtrlObj.SendMessage("onClickBackButton", SendMessageOptions.DontRequireReceiver);
    }
}
