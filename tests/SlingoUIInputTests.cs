/*
 * Submitting a SlingoUIInput runs its onSubmit listeners first, with UIInput.current holding the
 * typed text. Its onDeselect listeners run after that and still see this input as current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStubs;
using Xunit;

public class SlingoUIInputTests
{
	[Fact]
	public void SubmitRunsOnSubmitThenTheDeselectEvent()
	{
		GameObject go = new GameObject("PasswordInput");
		SlingoUIInput input = go.AddComponent<SlingoUIInput>();
		List<string> calls = new List<string>();
		EventDelegate.Add(input.onSubmit, () => calls.Add("submit " + UIInput.current.value));
		EventDelegate.Add(input.onDeselect, () => calls.Add("deselect " + (UIInput.current == input)));

		PlayerInput.Run("type", "PasswordInput secret");
		PlayerInput.Run("submit", "PasswordInput");

		Assert.Equal(new[] { "submit secret", "deselect True" }, calls);
		Object.Destroy(go);
		// Object.Destroy takes effect at the end of a frame, so one frame lets the object go
		// before the next test.
		Engine.Frames(1);
	}
}
