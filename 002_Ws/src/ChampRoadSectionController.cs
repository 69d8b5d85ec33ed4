/*
 * Controls the section scene. It loads the shared background sprite, then instantiates the section
 * base prefab under m_Root and asks it to build plates. The base object sends back-button and
 * plate clicks to this object's private methods by name. A plate click restores the basic
 * background and moves ahead to the MatchSkillCombo scene.
 */
using AssetBundles;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class ChampRoadSectionController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject m_Root;

    private ChampRoadSectionBaseObj m_SectionBase;

    private readonly string CHAMPROAD_COMMON_BUNDLE = "ws/menu/match/champroad/champroad_common";
    private readonly string CHAMPROAD_BG_ASSET = "Match_img_ChampionsLoad_BGDither";

    private readonly string CHAMPROAD_SECTION_BUNDLE = "ws/menu/match/champroad/champroad_section";
    private readonly string CHAMPROAD_PREFAB_ASSET = "BaseObj";

    bool ISceneInfo.BackKey.Enable() {
        return true;
    }

    // Use this for initialization
    IEnumerator Start ()
	{
        // 背景
        AssetBundleLoadAssetOperation asyncBg = AsBundleManager.LoadAssetAsync(CHAMPROAD_COMMON_BUNDLE, CHAMPROAD_BG_ASSET, typeof(Sprite));
        if (asyncBg != null)
        {
            yield return StartCoroutine(asyncBg);
            Sprite sprite = asyncBg.GetAssetSprite();
            if (sprite != null)
            {
                // The section sprite replaces the current background and stays until a plate click
                // restores the basic one.
                SingletonMonoBehaviour<BgManager>.Instance.SetBg(sprite, true, false);
            }

            AsBundleManager.UnloadAssetBundle(CHAMPROAD_COMMON_BUNDLE);
         }

        // プレハブ
        AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(CHAMPROAD_SECTION_BUNDLE, CHAMPROAD_PREFAB_ASSET, typeof(GameObject));
        if (asyncObj != null) {
            yield return StartCoroutine (asyncObj);

            GameObject prefab = asyncObj.GetAsset<GameObject>();

            if (prefab != null) {
                GameObject go = UnityEngine.Object.Instantiate(prefab, this.m_Root.transform, false) as GameObject;
                this.m_SectionBase = go.GetComponent<ChampRoadSectionBaseObj>();

                // セットアップ
                if (this.m_SectionBase != null)
                {
                    // -1 is passed as selectedId.
                    m_SectionBase.SetupSectionPlate(-1);
                }
            }

            AsBundleManager.UnloadAssetBundle (CHAMPROAD_SECTION_BUNDLE);
        }
    }

    private void onClickBackButton()
    {
        // Going back leaves the section background in place; only the plate click path resets it.
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);

        return;
    }

    private void onClickSectionPlate(int id)
    {
        Debug.Log ("Recieved message from SectionPlate: " + id);

        // The basic background is restored before MatchSkillCombo is requested, replacing the
        // sprite Start set.
        SingletonMonoBehaviour<BgManager>.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic, true, true);
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "MatchSkillCombo");
        return;
    }
}
