/*
 * Identifies the how-to-play slide-in by its content type.
 */
using BelmeZa;

public class HowToPlaySlideInData : AbstractSlideInData
{
	public override EScreens.SlideInContent GetSlideInType()
	{
		return EScreens.SlideInContent.HowToPlaySlideInScreen;
	}
}
