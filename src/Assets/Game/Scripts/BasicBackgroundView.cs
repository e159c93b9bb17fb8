/*
 * Background view in which every override shown has an empty body, so it adds no localization,
 * model handling or cleanup.
 */
using UnityEngine;

public class BasicBackgroundView : BaseGameView {
	protected override void Destroy() {		
	}

	protected override void Localize() {
	}

	public override void OnModelInitialized(BaseModel aModel) {
	}

	public override void OnModelReady(BaseModel aModel) {
	}

	public override void OnModelUpdated(BaseModel aModel) {
	}

	protected override void OnStart() {
	}
}
