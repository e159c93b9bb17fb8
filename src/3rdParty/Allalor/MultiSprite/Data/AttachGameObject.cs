#if !(NETFX_CORE || WINDOWS_UAP)
using UnityEngine;

namespace BelmeZa
{
    public class AttachGameObject : AbstractMultiSpriteAttachable
    {
        static InternalLogWrapper m_Log;

        private Transform m_Transform;
        private float m_ZOffset;
        private Vector3 m_BaseScale;

        private Vector3 m_TempPosition;
        private Quaternion m_TempRotation;
        private Vector3 m_TempScale;
        private Vector2 m_TempVec01;
        private Vector2 m_TempVec34;

        private bool m_IsDirty = false;

        public AttachGameObject(Transform aTransform, float aZOffset = 0.5f)
        {
            if (m_Log == null)
                m_Log = Debug.GetInternalLogger(typeof(AttachSprite));

            m_Transform = aTransform;
            m_ZOffset = aZOffset;
            
            if (MultiSprite.UseMultiSpriteResolution())
            {
                float aReferenceHeight = ResolutionIglooConfig.ResolutionData[0].m_ReferenceHeight;
                float aCurrentResolutionHeight = ResolutionIglooConfig.CurrentResolutionData.m_ReferenceHeight;
                if (aReferenceHeight != aCurrentResolutionHeight && aReferenceHeight != 0 && aCurrentResolutionHeight != 0)
                {
                    float aSizeRatio = aCurrentResolutionHeight / aReferenceHeight;
                    m_Transform.localScale = new Vector3(m_Transform.localScale.x * aSizeRatio, m_Transform.localScale.y * aSizeRatio, m_Transform.localScale.z * aSizeRatio);
                    m_ZOffset = aZOffset * aSizeRatio;
                }
            }
            
            m_BaseScale = m_Transform.localScale;

            m_BaseScale.x *= MultiSprite.GetConfig().m_PixelPerUnit;
            m_BaseScale.y *= MultiSprite.GetConfig().m_PixelPerUnit;

            m_IsDirty = true;
        }

        public override void Destroy()
        {
            m_Transform = null;
        }

        internal override void Draw(int aSubMeshId, ref MeshInfo aMeshVertexInfo)
        {
            m_TempVec01.x = m_ParentMatrix[0];
            m_TempVec01.y = m_ParentMatrix[1];
            m_TempScale.x = Mathf.Sign(m_TempVec01.x) * m_TempVec01.magnitude;
            m_TempVec34.x = m_ParentMatrix[3];
            m_TempVec34.y = m_ParentMatrix[4];
            m_TempScale.y = Mathf.Sign(m_TempVec34.y) * m_TempVec34.magnitude;
            m_TempScale.z = 1.0f;

            m_TempVec01 /= m_TempScale.x;
            m_TempVec01.x = Mathf.Acos(m_TempVec01.x);
            m_TempVec01.y = Mathf.Asin(m_TempVec01.y);

            if (m_TempVec01.y < 0)
            {
                m_TempVec01.x *= -1;
            }

            m_TempRotation = Quaternion.Euler(0, 0, m_TempVec01.x * Mathf.Rad2Deg);

            m_TempPosition.x = m_ParentMatrix[6];
            m_TempPosition.y = m_ParentMatrix[7];
            m_TempPosition.z = m_ZOffset;

            m_Transform.localPosition = m_TempPosition;
            m_Transform.localRotation = m_TempRotation;
            m_Transform.localScale = Vector3.Scale(m_BaseScale, m_TempScale);
        }

        internal override bool ValidateIsDirty()
        {
            return m_IsDirty;
        }

        internal override AbstractMultiSpriteAttachable GetChildren(string aAttachPointPath)
        {
            // No child.
            return null;
        }

        public override bool AttachMultiSprite(string aAttachPointPath, AbstractMultiSpriteAttachable aMultiSprite)
        {
            m_Log.Error("AttachGameObject cannot attach children.");
            return false;
        }

        public override bool DetachMultiSprite(string aAttachPointPath)
        {
            m_Log.Error("AttachGameObject cannot detach children.");
            return false;
        }

        public override bool SetAttachPointColor(string aAttachPointPath, Color aColor)
        {
            m_Log.Error("AttachGameObject cannot attach children.");
            return false;
        }

        internal override void SetFrameColorEffect(Color aColor)
        {
            // Its children should NOT be affected
        }

        internal override void SetOverrideColorEffect(Color aColor, bool aRecursiveInAttachPoints = false)
        {
            // Its children should NOT be affected
        }

    }
}
#endif
