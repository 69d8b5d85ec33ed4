/*
 * Sets up one difficulty plate. The button is usable and the unlock level text is shown only when
 * the previous difficulty is cleared and its level requirement is met. Otherwise the optional lock
 * objects show the lock level.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class TBnxDiffPlateObj : MonoBehaviour
{
    [SerializeField]
    private Button _baseButton = null;

    [SerializeField]
    private GameObject _lockObjs = null;

    [SerializeField]
    private Text _lockTextLevel = null;

    [SerializeField]
    private Text _unlockTextLevel = null;

    /// <summary>
    /// 難易度プレート初期化
    /// </summary>
    /// <param name="unlockLv">非ロック時に開放されるレベル</param>
    /// <param name="lockLv">ロック時に開放される猫レベル</param>
    /// <param name="clearDiff">一つ前の難易度がクリアされているか</param>
    /// <param name="clearLevel">一つ前の難易度のレベルがクリアレベルを越しているか</param>
    public void Setup(uint unlockLv, uint lockLv = 1, bool clearDiff = true, bool clearLevel = true)
    {
        // Either condition failing locks the plate; clearDiff true with clearLevel false still
        // locks it.
        bool lockFlag = !clearDiff || !clearLevel;

        _baseButton.interactable = !lockFlag;

        _unlockTextLevel.gameObject.SetActive(!lockFlag);
        _unlockTextLevel.text = string.Format(TextResources.GetText("TXT_TB__00044", false), unlockLv);

        // Plates without lock objects skip the lock text entirely.
        if (_lockObjs != null)
        {
            _lockObjs.SetActive(lockFlag);
            _lockTextLevel.text = string.Format(TextResources.GetText("TXT_TB__00043", false), lockLv);
        }
    }
}
