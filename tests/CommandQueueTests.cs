using System.Collections.Generic;
using BelmeZa;
using Xunit;

// The Allalor command queue (as RequiredAccountDataFetcher and LoginProcessor run it).
public class CommandQueueTests
{
	// Commands run one after the other as each completes; a command whose condition is false is dropped.
	[Fact]
	public void RunsInOrderAndSkipsCommandsWhoseConditionIsFalse()
	{
		var ran = new List<string>();
		var results = new List<bool>();
		var queue = new CommandQueue();
		queue.OnCommandQueueCompleted += results.Add;
		queue.AddCommand(c => { ran.Add("profile"); c.CommandCompleted(true); });
		// The condition is false, so this command is dropped without running.
		queue.AddCommand(() => false, c => ran.Add("facebook"));
		Command pending = null;
		// Left uncompleted, so the queue waits here and raises no completion until pending
		// completes.
		queue.AddCommand(c => { ran.Add("inventory"); pending = c; });
		queue.Start();

		Assert.Equal(new[] { "profile", "inventory" }, ran);
		Assert.Empty(results);
		pending.CommandCompleted(true);
		Assert.Equal(new[] { true }, results);
		Assert.True(queue.IsEmpty);
	}

	// A failed command clears the rest of the queue and completes it as failed.
	[Fact]
	public void FailureClearsTheRest()
	{
		var ran = new List<string>();
		var results = new List<bool>();
		var queue = new CommandQueue();
		queue.OnCommandQueueCompleted += results.Add;
		queue.AddCommand(c => { ran.Add("profile"); c.CommandCompleted(false); });
		queue.AddCommand(c => ran.Add("inventory"));
		queue.Start();

		Assert.Equal(new[] { "profile" }, ran);
		Assert.Equal(new[] { false }, results);
		Assert.True(queue.IsEmpty);
		// Completing once the queue is empty throws.
		Assert.Throws<System.InvalidOperationException>(() => queue.CommandCompleted(true));
	}
}
