/*
 * Sets the title text and yields once, so it can be started as a coroutine like the other element
 * initialisers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class TMRewardElementTitleObj : TMObj
{
    public Text textTitle;

    public IEnumerator Init( string title )
    {
        textTitle.text = title;

        yield return null;
    }
}
