/*
 * Slide-in payload: target layer, load and close callbacks, and the content type.
 */
using System;
using BelmeZa;

public abstract class AbstractSlideInData
{
	public BelmeZa.ScreenManager.Layer TargetLayer;
	public Action<UIScreen> ScreenLoadedCallback;
	public Action<UIScreen> ScreenClosedCallback;
	public abstract EScreens.SlideInContent GetSlideInType();
}
