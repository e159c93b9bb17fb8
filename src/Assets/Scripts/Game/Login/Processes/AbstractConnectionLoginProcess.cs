using BelmeZa;

/// <summary>
/// Puts a server-connection step ahead of each subclass's own commands.
/// </summary>
public abstract class AbstractConnectionLoginProcess : AbstractLoginProcess {
    // Initialization ---------------------------------------
    #region Initialization
    protected override void Initialize() {
        // Call order sets queue order: the connection command runs before those from
        // DefineCommands.
        CreateCommandQueue();
        AddConnectionCommands();
        DefineCommands();
    }

    /// <summary>
    /// Adds the commands for the connection mechanism. Called in
    /// Initialize, before the commands of DefineCommands.
    /// </summary>
    protected void AddConnectionCommands() {
        mCommandQueue.AddCommand(ConnectToServer);
    }
    #endregion

    // Connection to Server -------------------------------
    #region Connection to Server
    protected void ConnectToServer(Command aCommand) {
        // Reports success at once; this step does no work of its own.
        mCommandQueue.CommandCompleted(true);
    }
    #endregion
}
