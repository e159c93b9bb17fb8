/*
 * Flag set of challenge kinds, each tagged with a flow type; All is Random|Friend, which is 3.
 */
using System;

[Flags]
public enum EChallengeType : byte
{
	[ChallengeTypeAttribute(null)]
    None = 0,
    [ChallengeTypeAttribute(typeof(RandomChallengeFlow))]
	Random = 1 << 0,
	[ChallengeTypeAttribute(typeof(FriendChallengeFlow))]
    Friend = 1 << 1,
    All = Random | Friend,
}
