using static Constants;
using Ws.WorkData.Common;

internal static class ExDeckWork
{
	public static Card.CATEGORY GetCardCategory(this DeckWork deck, ulong userCardId)
	{
		var category = Card.CATEGORY.NONE;

		if (userCardId != 0)
		{
			int index = 0;
			foreach (var id in deck.GetPosUserCardIds())
			{
				if (id == userCardId)
				{
					// The first 11 positions count as MAIN and later ones as SUB; an id of
					// 0 or one not found is NONE.
					category = (index < 11) ? Card.CATEGORY.MAIN : Card.CATEGORY.SUB;
					break;
				}
				index++;
			}
		}

		return category;
	}
}
