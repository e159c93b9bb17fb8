namespace allalor.common.patterns
{
	using System;
	
	/// <summary>
	/// Lazy singleton of a plain class.
	/// The instance is created on first access, through the class' constructor even when it is private.
	/// </summary>
	public abstract class Singleton<T> where T : class
	{
		private static readonly object syncRoot = new object();
		private static T instance;
		
		/// <summary>
		/// Gets the unique instance of T.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
							instance = (T) Activator.CreateInstance(typeof(T), true);
					}
				}
				return instance;
			}
		}
	}
}
