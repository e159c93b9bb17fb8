using UnityEngine;

namespace BelmeZa
{
    /// <summary>Bounds class behaviour that no does clamping unless the total amount of items is less than the number of displayed columns</summary>
    public class InfiniteListClampBehaviour : AbstractClampBehaviour
    {
        protected IVirtualScrollListController m_ItemList;

        #region IVirtualScrollListComponent
        
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
        }
        
        #endregion
        
        #region IClampBehaviour
        public override Vector3 Clamp(Vector3 aValue)
        {
            // Clamps only when there are fewer items than MaxDisplayCount. With a count equal or
            // higher, the position passes through unchanged.
            return m_ItemList.Count < m_Config.MaxDisplayCount ? base.Clamp(aValue) : aValue;
        }
        #endregion

        protected override void OnDestroy()
        {
            m_ItemList = null;
            base.OnDestroy();
        }
    }
}
