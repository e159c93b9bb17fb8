/*
 * View base that finds its slide-in controller on the same GameObject.
 */
using UnityEngine;

public abstract class BaseSlideInView : BaseView
{
	protected BaseSlideInController mController;

	protected override void FindController()
	{
		this.mController = base.GetComponent<BaseSlideInController>();
	}
}
