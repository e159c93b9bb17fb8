/*
 * Class attribute, not inherited, with one public flag m_IsMainManager that stays false unless
 * set.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AllalorManager : Attribute
{
    public bool m_IsMainManager = false;
}
