/*
 * Copies a player's card portrait, background and glitter image from the shared match data onto a
 * 3D card, and leaves the card untouched for a player missing from the data.
 */
using model3d;
using match.data;
namespace match
{
	static class Card3DComponentEx
	{
		public static void SetPlayerImage(this Card3DComponent card, PlayerID playerId)
		{
			var data = MatchCommon.Common.Data;
			if (!data.IsContainData(playerId)) { return; }
			var playerData = data.GetPlayerData(playerId);
			var cardData = playerData.CardData;
			card.SetCardImage(cardData.PlayerImage, cardData.BGImage);
			// A glitter ID of 0 clears the glitter instead of looking up glitter data.
			if (playerData.Glitter.ID == 0)
			{
				card.SetCardGlitter(null);
			}
			else
			{
				var glitterData = data.GetGlitterData(playerData.Glitter);
				card.SetCardGlitter(glitterData.Image1);
			}
		}
	}
}
