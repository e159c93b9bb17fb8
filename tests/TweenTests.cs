using UnityEngine;
using Xunit;

// Tweens started by the game's own views, run over the simulated time.
public class TweenTests
{
	[Fact]
	public void LoginToasterSlidesDownAndBackWithHOTween()
	{
		LocalizationTests.UseRepositoryResources();
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();

		GameObject toasterObject = new GameObject("LoginToaster");
		LoginToaster toaster = toasterObject.AddComponent<LoginToaster>();
		toaster.m_Container = new GameObject("Container").AddComponent<UIWidget>();
		toaster.m_Container.transform.parent = toasterObject.transform;
		toaster.m_Label = new GameObject("Label").AddComponent<UILabel>();
		Engine.Frames(1);

		toaster.Show();
		Engine.Frames(20); // 0.67 s: the 0.5 s slide down is over
		Assert.Equal(-256f, toaster.m_Container.transform.localPosition.y, 3);
		Engine.Frames(80); // 3.33 s: back up
		Assert.Equal(0f, toaster.m_Container.transform.localPosition.y, 3);
		Assert.Equal("New password sent", toaster.m_Label.text);

		Object.Destroy(toasterObject);
		Object.Destroy(localization);
		Engine.Frames(1);
	}
}
