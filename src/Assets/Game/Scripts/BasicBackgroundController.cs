/*
 * Background controller whose only member, Destroy, is an empty override with no cleanup.
 */
using UnityEngine;

public class BasicBackgroundController : BaseController {

	
	protected override void Destroy() {		
	}
}
