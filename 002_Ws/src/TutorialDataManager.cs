/*
 * Records a tutorial checkpoint. setTutorialFlags does nothing if the flag is already saved
 * locally. Otherwise it sends the flag's position in a SetTutorialProgress request, waits for it,
 * then saves the flag locally.
 */
using UnityEngine;
using System.Collections;
using Ws;
using Ws.Net;
using Ws.Net.User;

public class TutorialDataManager : MonoBehaviour
{
    [EnumFlags]
    public enum TUTORIAL_FLAGS : ulong
    {
        NONE = 0,
        FLAG1 = 1 << (0),
        FLAG2 = 1 << (1),
        FLAG3 = 1 << (2),
        FLAG4 = 1 << (3),
    }

    public static IEnumerator setTutorialFlags(TUTORIAL_FLAGS target)
    {
        if (LocalSaveData.LoadTutorialFlags(target))
        {
            yield break;
        }

        // cnt is the flag's index in enum value order, counting NONE. FLAG1 gives 1 and FLAG3
        // gives 3, while a value matching no single flag runs the loop out and gives 5.
        uint cnt = 0;
        foreach (TUTORIAL_FLAGS item in System.Enum.GetValues(typeof(TUTORIAL_FLAGS)))
        {
            if (item != TUTORIAL_FLAGS.NONE && target == item)
            {
                break;
            }
            cnt++;
        }

        //WebAPI
        SetTutorialProgress request = new SetTutorialProgress()
        {
            checkPoint = cnt
        };

        yield return WebApiManager.Request(request);

        LocalSaveData.SaveTutorialFlags(target, true);
    }
}
