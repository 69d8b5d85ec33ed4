/*
 * Shows a card's fielding aptitude on a set of position plates, one plate per role, filled from
 * the card master data.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using static CSDEF;
using Ws;
using ROLE = CSDEF.CARD.ROLE;
using ROLE_APPROPRIATENESS = CSDEF.CARD.ROLE_APPROPRIATENESS;

/// <summary>
/// 守備適性（テーブル形式）
/// </summary>
public class TBnxPosAptitude : MonoBehaviour
{
	[SerializeField] private List<TBnxPosPlateObj> _posList = new List<TBnxPosPlateObj>();

	private void Awake()
	{
		clear();
	}

	public void SetAptitude(uint cardId)
	{
		// An id of 0 or one not in the master data resets every plate to NONE.
		if (cardId == 0 || !MasterData.Card.Exists(cardId))
		{
			clear();
			return;
		}

		MasterCard masCard = MasterData.Card[cardId];
		// Clearing first keeps values from a previously shown card off the plates.
		clear();
		// Roles with no matching plate are skipped; plates the card does not list are reset
		// to NONE.
		foreach(var apt in masCard.GetPosApts())
		{
			var role = apt.Key;
			var app = apt.Value;
			var plate = getPlate(role);
			if (plate != null)
			{
				plate.Appropriateness = app;
			}
		}
	}

	private TBnxPosPlateObj getPlate(ROLE role)
	{
		// If two plates share a role, only the first one is ever updated.
		return _posList.FirstOrDefault(obj => obj.Role == role);
	}

	private void clear()
	{
		foreach(var plate in _posList)
		{
			plate.Appropriateness = ROLE_APPROPRIATENESS.NONE;
		}
	}
}
