// Replacement for JetBrains.Annotations' [CanBeNull], in the global namespace where the game's ResourcesLoader finds it without a using: a marker for code analysis only.
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
public sealed class CanBeNullAttribute : Attribute
{
}
