
namespace BelmeZa {

	/// <summary>Log provider initialization of a program: the class tagged with <see cref="LogsConfigAttribute"/>
	///  implements it, and <see cref="Debug"/> calls Initialize() instead of setting up its default configuration.</summary>
	public interface ILogsConfig
	{
		/// <summary>Configures the log provider.</summary>
		void Initialize();
	}

}
