#if !(NETFX_CORE || WINDOWS_UAP)
using UnityEngine;
using UnityEngine.Sprites;

namespace BelmeZa
{
    public class AttachSprite : AbstractMultiSpriteAttachable
    {
        static InternalLogWrapper m_Log;

        private Sprite m_Sprite;
        private Vector3 m_Size = new Vector3();
        private Material m_Material;
        private Vector2[] m_UV;

        private bool m_IsDirty = false;

        // declare
        private int[] m_Triangles = new int[6];
        private Quad m_Quad = new Quad();
        private MultiSpriteMat3x3 m_SymbolMatrix = new MultiSpriteMat3x3();

        private float[] m_TempMatrix = new float[9];

        private float m_TempFloat;
        private Vector3 m_TempVector3;
        private Vector2 m_TempVector2;
        private Vector4 m_TempVector4 = Vector4.zero;
        private Color32 m_TempColor32 = new Color32(255, 255, 255, 255);

        public AttachSprite()
        {
            if (m_Log == null)
                m_Log = Debug.GetInternalLogger(typeof(AttachSprite));
        }

        public AttachSprite(Sprite aSprite, Material aMaterial) : this()
        {
            m_Sprite = aSprite;
            m_Material = new Material(aMaterial);

            ConvertSprite();

            m_IsDirty = true;
        }

        private void ConvertSprite()
        {
            m_Quad = new Quad();

            Texture2D aTexture = m_Sprite.texture;
            Rect aTextRect = m_Sprite.textureRect;
            m_Size = m_Sprite.bounds.size;
            m_Size = m_Size * MultiSprite.GetConfig().m_PixelPerUnit;

            // calculate uv
            Vector4 aUV = DataUtility.GetInnerUV(m_Sprite);
            m_UV = new Vector2[4]
            {
                new Vector2(aUV.x, aUV.y),
                new Vector2(aUV.z, aUV.y),
                new Vector2(aUV.x, aUV.w),
                new Vector2(aUV.z, aUV.w)
            };

            m_Material.mainTexture = aTexture;

            // initialize matrix
            m_SymbolMatrix[0] = 1.0f;
            m_SymbolMatrix[1] = 0.0f;
            m_SymbolMatrix[2] = 0.0f;

            m_SymbolMatrix[3] = 0.0f;
            m_SymbolMatrix[4] = 1.0f;
            m_SymbolMatrix[5] = 0.0f;

            m_SymbolMatrix[6] = (-((aTextRect.width / 2.0f) / m_Sprite.pixelsPerUnit) + m_Sprite.bounds.center.x) * MultiSprite.GetConfig().m_PixelPerUnit;
            m_SymbolMatrix[7] = (-((aTextRect.height / 2.0f) / m_Sprite.pixelsPerUnit) + m_Sprite.bounds.center.y) * MultiSprite.GetConfig().m_PixelPerUnit;

            m_SymbolMatrix[8] = 1.0f;
        }

        public override void Destroy()
        {
            m_Sprite = null;
            m_Material = null;
        }

        internal override void Draw(int aSubMeshId, ref MeshInfo aMeshVertexInfo)
        {
            // get drawing index
            aMeshVertexInfo.Extend(4);
            int pos = aMeshVertexInfo.m_VertexCount;

            // clone matrix
            for (int aIndex = 0; aIndex < 9; aIndex++)
            {
                m_TempMatrix[aIndex] = m_SymbolMatrix[aIndex];
            }

            // update matrix
            if (m_ParentMatrix != null)
            {
                m_TempFloat = m_ParentMatrix[0] * m_TempMatrix[0] + m_ParentMatrix[3] * m_TempMatrix[1];
                m_TempMatrix[1] = m_ParentMatrix[1] * m_TempMatrix[0] + m_ParentMatrix[4] * m_TempMatrix[1];
                m_TempMatrix[0] = m_TempFloat;

                m_TempFloat = m_ParentMatrix[0] * m_TempMatrix[3] + m_ParentMatrix[3] * m_TempMatrix[4];
                m_TempMatrix[4] = m_ParentMatrix[1] * m_TempMatrix[3] + m_ParentMatrix[4] * m_TempMatrix[4];
                m_TempMatrix[3] = m_TempFloat;

                m_TempFloat = m_ParentMatrix[0] * m_TempMatrix[6] + m_ParentMatrix[3] * m_TempMatrix[7] + m_ParentMatrix[6];
                m_TempMatrix[7] = m_ParentMatrix[1] * m_TempMatrix[6] + m_ParentMatrix[4] * m_TempMatrix[7] + m_ParentMatrix[7];
                m_TempMatrix[6] = m_TempFloat;
            }

            m_Quad.FastUpdateValue(m_TempMatrix, m_Size.x, m_Size.y, m_PositionOffset.x, m_PositionOffset.y);

            for (int aIndex = 0; aIndex < 4; aIndex++)
            {
                m_TempVector3.x = m_Quad.m_Vertices[aIndex].x;
                m_TempVector3.y = m_Quad.m_Vertices[aIndex].y;
                m_TempVector3.z = m_Quad.m_Vertices[aIndex].z;
                aMeshVertexInfo.m_Vertices[(pos + aIndex)] = m_TempVector3;
                m_TempVector2.x = m_UV[aIndex].x;
                m_TempVector2.y = m_UV[aIndex].y;
                aMeshVertexInfo.m_UVs[(pos + aIndex)] = m_TempVector2;
                aMeshVertexInfo.m_ColorModulate[(pos + aIndex)] = m_TempColor32;
                aMeshVertexInfo.m_ColorAdd[(pos + aIndex)] = m_TempVector4;
            }

            m_Triangles[0] = pos;
            m_Triangles[1] = pos + 1;
            m_Triangles[2] = pos + 2;
            m_Triangles[3] = pos + 2;
            m_Triangles[4] = pos + 1;
            m_Triangles[5] = pos + 3;

            aMeshVertexInfo.m_VertexCount += 4;
            aMeshVertexInfo.AddSubMesh(m_Material, m_Triangles, m_Triangles.Length);

            m_IsDirty = false;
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
            m_Log.Error("AttachSprite cannot attach children.");
            return false;
        }

        public override bool DetachMultiSprite(string aAttachPointPath)
        {
            m_Log.Error("AttachSprite cannot attach children.");
            return false;
        }

        public override bool SetAttachPointColor(string aAttachPointPath, Color aColor)
        {
            m_Log.Error("AttachSprite cannot attach children.");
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
