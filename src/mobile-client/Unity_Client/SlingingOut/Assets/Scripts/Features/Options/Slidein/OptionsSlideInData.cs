/*
 * Slide-in data that only tells the slide-in system to open the options screen.
 */
using BelmeZa;

public class OptionsSlideInData : AbstractSlideInData
{
	public OptionsSlideInData()
	{
		
	}
	
	public override EScreens.SlideInContent GetSlideInType()
	{
		return EScreens.SlideInContent.OptionsSlideInScreen;
	}
}
