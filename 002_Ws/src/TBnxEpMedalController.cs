/*
 * Coordinates the medal icon and its flash effect when the displayed EP level changes. Clear and
 * Set both run through one coroutine guarded by IsBusy, so a request made while a change is in
 * progress is dropped rather than queued. When a medal is already shown, the change plays a sound,
 * waits for the effect to finish appearing, switches the icon and waits for its fade, then erases
 * the effect.
 */
using System.Collections;
using UnityEngine;
using Ws;

public class TBnxEpMedalController : MonoBehaviour
{
    [SerializeField]
    private TBnxEpMedalIcon _medalIcon;

    [SerializeField]
    private TBnxEpMedalEffect _medalEffect;

    public int EpLevel
    {
        get { return _medalIcon.EpLevel; }
    }

    public bool IsBusy { get; private set; }

    public void Clear()
    {
        // A level of -1 means no medal; changeLevelProc clears the icon for any negative level.
        changeLevel(-1);
    }

    public void Set(uint level)
    {
        changeLevel((int)level);
    }

    private void changeLevel(int level)
    {
        if (!IsBusy)
        {
            IsBusy = true;
            StartCoroutine(changeLevelProc(level));
        }
    }

    private IEnumerator changeLevelProc(int level)
    {
        if (_medalIcon.EpLevel != level)
        {
            if (level < 0)
            {
                _medalIcon.Clear();
            }
            else
            {
                // The first medal shown, while the icon level is still -1, appears without the
                // effect or sound.
                bool enableEffect = _medalIcon.EpLevel >= 0;

                if (enableEffect)
                {
                    USnd.AudioManager.Play(SoundManager.SE_GC_FLASH1, -1f);
                }

                if (enableEffect)
                {
                    bool medalSet = false;
                    _medalEffect.Disp(() => medalSet = true);
                    yield return new WaitWhile(() => !medalSet);
                }

                // メダル表示
                _medalIcon.EpLevel = level;
                yield return new WaitWhile(() => _medalIcon.IsBusy);

                if (enableEffect)
                {
                    _medalEffect.Erase();
                    yield return new WaitWhile(() => _medalEffect.IsActive);
                }
            }
        }
        
        IsBusy = false;
    }
}
