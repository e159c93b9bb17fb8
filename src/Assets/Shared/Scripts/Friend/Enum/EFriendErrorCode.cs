/// <summary>
/// Byte-backed friend results: Success 0, FriendNotFetched 1 and FriendNotFollowed 2.
/// </summary>
public enum EFriendErrorCode : byte
{
	Success,
	FriendNotFetched,
	FriendNotFollowed,
}
