/*
 * Flag set of log severities, one bit each.
 */
using System;

[Flags]
public enum ELogLevel : byte
{
	None      = 0,
	Info      = 1 << 0,
	Warning   = 1 << 1,
	Error     = 1 << 2,
	/// <summary>
	/// ~0 is -1, shifting left by 3 gives -8, and negating that gives 7, which is
	/// Info|Warning|Error.
	/// </summary>
	All       = ~(~0 << 3),
}
