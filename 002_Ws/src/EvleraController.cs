/*
 * Button handlers drive a gacha rarity animation with a random rarity from 1 to 5, since the int
 * Random.Range excludes 6. The enable handler sets the rarity and plays it at once. The load
 * handler sets it and runs a coroutine that waits for the rarity object's Load on this object's
 * layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;


// アニメーションの機構としてはLWFそのものがいいのかも
public class EvleraController : MonoBehaviour {

    //=====================================
    // EDITABLE AREA
    //=====================================
    [SerializeField] GachaLwfPlayer _lwfPlayer;
    [SerializeField] gacha.RarityLwf _rarityLwf;

	// Use this for initialization
	void Start () {


	}

    public void OnClickEnable() {
        _rarityLwf.Rarity = UnityEngine.Random.Range(1, 6);
        _rarityLwf.Play();
    }

    public void OnClickDisable() {
    }

    public void OnClickPlay() {
    }

    public void OnClickStop() {
    }

    public void OnClickLoad() {
        StartCoroutine(load());
    }

    private IEnumerator load() {
        _rarityLwf.Rarity = UnityEngine.Random.Range(1, 6);
        yield return _rarityLwf.Load(this.gameObject.layer);
    }
}
