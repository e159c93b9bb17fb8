using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Daily reward powerup sprite modifier.
/// This script is required on our daily reward modal to apply the correct sprite to the powerup value received.
/// </summary>
public class DailyRewardPowerupSpriteModifier : MonoBehaviour 
{
	//List of uisprites that we need to edit
	[SerializeField]
	private List<UISprite> _powerupImages;
	
	//Dictionary of powerups and the corresponing sprite names but we're not using the actual sprites but the name of the sprites
	[SerializeField]
	private Dictionary<EItemTemplateId, string> spriteDictionary = new Dictionary<EItemTemplateId, string>();

	//Awake lets us setup our references, treated very similarly to a start but doesn't run if we're deactivated.
	private void Awake ()
	{
		//Initialize the dictionary
		CreateDictionary();
	}

	//Two step process for updating the UISprites on the daily reward.
	//This part creates a dictionary that will help with the retrieval process.
	public void CreateDictionary()
	{
		// Dictionary.Add throws on a duplicate key, so calling this public method again after
		// Awake throws. Unity does not serialize Dictionary fields, so these four entries are the
		// only mappings. Any other item type leaves the sprites unchanged.
		spriteDictionary.Add(EItemTemplateId.INSTANT_SLINGO, "icon_instantSlingo_big");	
		spriteDictionary.Add(EItemTemplateId.DEVILS_LUCK, "icon_devilsLuck_big");	
		spriteDictionary.Add(EItemTemplateId.CHERUBS_ARROWS, "icon_autoSlingo_big");	
		spriteDictionary.Add(EItemTemplateId.SLINGO_VISION, "icon_slingoVision_big");	
	}

	//Second part of it, for updating the sprites with the correct sprite dependent on the server report.
	public void UpdatePowerupSprite(EItemTemplateId updatedItemType)
	{
		//declare empty string for storing value in the dictionary.
		string powerupReference = string.Empty;
		
		//try to get the value from the dictionary based on the updatedItemType. (powerupType)
		spriteDictionary.TryGetValue(updatedItemType, out powerupReference);
		
		// if the value in the string is not null.
		if(!string.IsNullOrEmpty(powerupReference))
		{
			// loop through the spritelist amount to update each sprite to the proper value.
			for(int i = 0; i < _powerupImages.Count; i ++)
			{
				//set the sprite
				_powerupImages[i].spriteName = powerupReference;
			}
		}
	}
}
