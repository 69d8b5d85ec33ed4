/*
 * Loads a trophy illustration sprite into the attached Image and keeps it transparent through the
 * CanvasGroup until a sprite arrives. With _isAutoLoad set, it loads on Start for the current TmId
 * and TmNo; otherwise a caller runs SetUp with its own values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(CanvasGroup))]
public class TMTrophyIconLoader : MonoBehaviour
{
    private Image _image;
    private CanvasGroup _canavsGroup;

    [SerializeField]
    bool _isAutoLoad = true;

    private void Awake()
    {
        _image       = GetComponent<Image>();
        _canavsGroup = GetComponent<CanvasGroup>();
        // Hidden from Awake on, so nothing is drawn before a sprite is set.
        _canavsGroup.alpha = 0;
    }

	private void Start()
	{
        if (_isAutoLoad)
        {
            uint tm_id = 0;
            uint tm_no = 0;
            tm_id = TMDataManager.work.TmId;
            tm_no = TMDataManager.work.TmNo;

            StartCoroutine(SetUp(tm_id, tm_no));
        }
	}

    public IEnumerator SetUp(uint TmId, uint TmNo)
    {
        // A zero id or number skips loading and leaves the icon transparent.
        if (TmId > 0 && TmNo > 0)
        {
            Sprite loadSprite = null;
            bool isLoadEnd = false;
            TextureLoader.TrophyIconAgent.ExecSprite((tex) =>
            {
                loadSprite = tex;
                isLoadEnd = true;
            }, TmId, TmNo, TextureLoader.TrophyIconAgent.TYPE_ITEM.TROPHY, TextureLoader.TrophyIconAgent.TYPE_IMAGE.ILLUST);
            // Checks each frame until the loader's callback has fired. A null sprite leaves the
            // icon hidden.
            yield return new WaitWhile(() => isLoadEnd == false);

            if (null != loadSprite)
            {
                _image.sprite = loadSprite;
                _canavsGroup.alpha = 1;
            }
        }
    }
}
