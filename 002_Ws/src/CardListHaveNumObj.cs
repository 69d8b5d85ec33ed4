/*
 * Reflesh writes the owned card count against the user's card capacity, for example 45/200.
 */
using UnityEngine;
using UnityEngine.UI;

using Ws;
using Ws.WorkData;

public class CardListHaveNumObj : MonoBehaviour {
	[SerializeField] private Text _numText = null;

	public void Reflesh() {
		var user = Work.User;
		var maxCards = user.CardMax;
		var haveCards = user.Cards.Count;

		_numText.text = string.Format("{0}/{1}", haveCards, maxCards);
	}
}
