/*
 * Marker attribute for classes; it carries no data and is not inherited by subclasses.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AllalorManagerLauncher : Attribute
{
}
