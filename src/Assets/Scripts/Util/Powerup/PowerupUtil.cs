/*
 * Maps an item template id to the localized title of its power-up, read from the power-ups string
 * table.
 */
namespace Assets.Scripts.Util.Powerup
{
	public static class PowerupUtil
	{
		/// <summary>
		/// The localized name of the power-up of the given item template id (EItemTemplateId).
		/// </summary>
		public static string GetPowerupName(int aItemId)
		{
			switch ((EItemTemplateId)aItemId)
			{
				case EItemTemplateId.SLINGO_VISION:
					return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_SLINGOVISION);
				// Titles don't follow the item names: the cherub's arrows use the blast tiles
				// title, and devil's luck uses the point multiplier title.
				case EItemTemplateId.CHERUBS_ARROWS:
					return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_BLASTTILES);
				case EItemTemplateId.DEVILS_LUCK:
					return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_POINTMULTIPLIER);
				case EItemTemplateId.INSTANT_SLINGO:
					return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_INSTASLINGO);
				// Ids of any other item give an empty string, not an error.
				default:
					return string.Empty;
			}
		}
	}
}
