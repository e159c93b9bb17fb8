/*
 * Attribute holding a sprite name and a big sprite name, fixed at construction in readonly fields.
 */
using System;

public class LeaderboardRewardAttribute : Attribute
{
    public readonly string mSpriteName;
    public readonly string mBigSpriteName;

    public LeaderboardRewardAttribute( string aSpriteName, string aBigSpriteName )
    {
        mSpriteName = aSpriteName;
        mBigSpriteName = aBigSpriteName;
    }
}
