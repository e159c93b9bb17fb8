/*
 * Marker attribute for classes; it carries no data and is not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class IGlooAttribute : Attribute
{
}
