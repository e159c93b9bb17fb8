/// <summary>
/// Receives the player chosen from a friend selection list item.
/// </summary>
public interface IFriendSelectionListItemHandler
{
    void SelectFriend(AbstractPlayer aPlayer);
}
