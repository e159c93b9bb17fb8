/*
 * This is a non-generic controller that fixes the generic list controller's metadata type to
 * VirtualScrollItemMetaData and adds nothing else.
 */
namespace BelmeZa
{
    public class DefaultVirtualScrollListController : AbstractVirtualScrollListController<VirtualScrollItemMetaData>
    {
    }
}
