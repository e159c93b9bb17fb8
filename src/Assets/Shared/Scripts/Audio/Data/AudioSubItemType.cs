/// <summary>
/// Marks an audio sub-item as a Clip (0) or an Item (1).
/// </summary>
public enum AudioSubItemType
{
    Clip,
    Item,
}
