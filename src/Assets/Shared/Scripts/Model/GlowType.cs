/*
 * Flag set of glow effects, one bit each; None is 0, and for example Joker|Bomb is 3.
 */
using System;

[Flags]
public enum EGlowType : byte
{
    None                    = 0,
    Joker                   = 1 << 0,
    Bomb                    = 1 << 1,
    SuperJoker              = 1 << 2,
    PowerUpSlingoVision     = 1 << 3,
    PowerUpInstantSlingo    = 1 << 4
}
