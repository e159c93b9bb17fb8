namespace allalor.common.resources
{
	using UnityEngine;
	
	/// <summary>
	/// Loads the project's resources (Resources folder).
	/// </summary>
	public static class IglooResourceLoadingWrapper
	{
		public static T Load<T>(string path) where T : Object
		{
			return Resources.Load<T>(path);
		}
	}
}
