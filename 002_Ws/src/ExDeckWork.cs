using static Constants;
using Ws.WorkData.Common;

internal static class ExDeckWork
{
	public static Card.CATEGORY GetCardCategory(this DeckWork deck, ulong userCardId)
	{
		var category = Card.CATEGORY.RESERVE;

		if (userCardId != 0)
		{
			int index = 0;
			foreach (var id in deck.GetPosUserCardIds())
			{
				if (id == userCardId)
				{
					// The first 11 positions count as SURROUND and later ones as RESERVE; an id of
					// 0 or one not found is RESERVE.
					category = (index < 11) ? Card.CATEGORY.SURROUND : Card.CATEGORY.RESERVE;
					break;
				}
				index++;
			}
		}

		return category;
	}
}
