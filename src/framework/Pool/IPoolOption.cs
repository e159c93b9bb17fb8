namespace BelmeZa
{
	// Options of a pool: which IPool implementation (a MonoBehaviour) a PoolGroup creates for it.
	public interface IPoolOption
	{
		/// <summary>
		/// The returned type must implement IPool and be a MonoBehaviour.
		/// </summary>
		System.Type GetImplementationType();
	}
}
