/*
 * Holds the single slide state that the slide-in controller sets and its view acts on.
 */
using UnityEngine;

public class SlideInContentModel : BaseModel
{
	public enum ESlideState
    {
        Start		= 0,
        TweenIn		= 1,
        Wait		= 2,
        TweenOut	= 3
    }
    
    public ESlideState					SlideState;

    protected override void Destroy()
    {
    }
}
