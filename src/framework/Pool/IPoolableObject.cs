namespace BelmeZa
{
	// Component of a pooled instance told when the instance goes back in its pool or leaves it.
	public interface IPoolableObject
	{
		/// <summary>
		/// Runs when the instance returns to its pool. OnExitPool runs when it leaves.
		/// </summary>
		void OnEnterPool();
		void OnExitPool();
	}
}
