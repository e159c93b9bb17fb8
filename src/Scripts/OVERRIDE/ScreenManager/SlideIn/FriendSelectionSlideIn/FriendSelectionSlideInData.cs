/*
 * Identifies the friend-selection slide-in by its content type.
 */
using BelmeZa;

public class FriendSelectionSlideInData : AbstractSlideInData
{
	public override EScreens.SlideInContent GetSlideInType()
	{
		return EScreens.SlideInContent.FriendSelectionSlideInScreen;
	}
}
