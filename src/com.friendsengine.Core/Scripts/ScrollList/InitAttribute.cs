using System;

namespace BelmeZa
{
    /// <summary>
    /// Marks the method that initializes a scroll list component from the list configuration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public class InitAttribute : Attribute
    {
    }
}
