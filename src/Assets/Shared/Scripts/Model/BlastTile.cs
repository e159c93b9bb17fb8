/*
 * Flag set of blast directions; None is 0, and for example Horizontal|Vertical is 3.
 */
using System;

[Flags]
public enum EBlastTile
{
    None = 0,
    Horizontal = 1 << 0,
    Vertical = 1 << 1,
    Left = 1 << 2,
    Right = 1 << 3,
}
