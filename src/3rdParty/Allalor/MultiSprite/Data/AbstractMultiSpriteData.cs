using System.Collections.Generic;
using UnityEngine;

#if !(NETFX_CORE || WINDOWS_UAP)
namespace BelmeZa
{
    public abstract class AbstractMultiSpriteAttachable 
    {
        internal class Quad
        {
            public Vector3[] m_Vertices = new Vector3[4];
            public Vector2[] m_UV = new Vector2[4];

            private float _tempFloat;
            private Vector4 _posX = Vector4.zero;
            private Vector4 _posY = Vector4.zero;

            public Quad()
            {

            }

            public void SetUV(float posX, float posY, float posZ, float posW, byte aRotated)
            {
                if (aRotated == 1)
                {
                    m_UV[0].x = posX;
                    m_UV[0].y = posY;

                    m_UV[1].x = posX;
                    m_UV[1].y = posY - posZ;

                    m_UV[2].x = posX + posW;
                    m_UV[2].y = posY;

                    m_UV[3].x = posX + posW;
                    m_UV[3].y = posY - posZ;
                }
                else
                {
                    m_UV[0].x = posX;
                    m_UV[0].y = posY - posW;

                    m_UV[1].x = posX + posZ;
                    m_UV[1].y = posY - posW;

                    m_UV[2].x = posX;
                    m_UV[2].y = posY;

                    m_UV[3].x = posX + posZ;
                    m_UV[3].y = posY;
                }
            }

            public void FastUpdateValue(float[] aMat, float aW, float aH, float aOffsetX, float aOffsetY)
            {
                _tempFloat = aOffsetX + aW;
                _posX.x = aMat[0] * aOffsetX;
                _posX.y = aMat[1] * aOffsetX;
                _posX.z = aMat[0] * _tempFloat;
                _posX.w = aMat[1] * _tempFloat;

                _tempFloat = aOffsetY + aH;
                _posY.x = aMat[3] * aOffsetY;
                _posY.y = aMat[4] * aOffsetY;
                _posY.z = aMat[3] * _tempFloat;
                _posY.w = aMat[4] * _tempFloat;

                _tempFloat = aMat[6];

                m_Vertices[0].x = _posX.x + _posY.x + _tempFloat;
                m_Vertices[1].x = _posX.z + _posY.x + _tempFloat;
                m_Vertices[2].x = _posX.x + _posY.z + _tempFloat;
                m_Vertices[3].x = _posX.z + _posY.z + _tempFloat;

                _tempFloat = aMat[7];

                m_Vertices[0].y = _posX.y + _posY.y + _tempFloat;
                m_Vertices[1].y = _posX.w + _posY.y + _tempFloat;
                m_Vertices[2].y = _posX.y + _posY.w + _tempFloat;
                m_Vertices[3].y = _posX.w + _posY.w + _tempFloat;
            }
        }

        internal class MeshInfo
        {
            public int m_VertexCount = 0;
            public int m_SubmeshCount = 0;
            public OptiList<Vector3> m_Vertices = new OptiList<Vector3>();
            public OptiList<Vector2> m_UVs = new OptiList<Vector2>();
            public OptiList<Color32> m_ColorModulate = new OptiList<Color32>();
            public OptiList<Vector4> m_ColorAdd = new OptiList<Vector4>();
            public OptiList<OptiList<int>> m_Triangles = new OptiList<OptiList<int>>();
            public OptiList<Material> m_Materials = new OptiList<Material>(aAutoCreate: false);
            public List<Material> _materials = new List<Material>();


            public void Reset()
            {
                m_VertexCount = 0;
                m_SubmeshCount = 0;
                m_Vertices.Resize(0);
                m_UVs.Resize(0);
                m_ColorModulate.Resize(0);
                m_ColorAdd.Resize(0);
                m_Triangles.Resize(0);
                m_Materials.Resize(0);
                foreach (Material mat in _materials)
                {
                    mat.Destroy();
                }
                _materials.Clear();
            }

            public void Extend(int aSize)
            {
                m_Vertices.Resize(m_Vertices.Length + m_VertexCount + aSize);
                m_UVs.Resize(m_UVs.Length + m_VertexCount + aSize);
                m_ColorModulate.Resize(m_ColorModulate.Length + m_VertexCount + aSize);
                m_ColorAdd.Resize(m_ColorAdd.Length + m_VertexCount + aSize);
            }

            public void AddSubMesh(Material aMaterial, int[] aTriangles, int aLength, int renderAdjustment = 0)
            {
                m_SubmeshCount++;
                m_Triangles.Resize(m_SubmeshCount);
                m_Triangles[m_SubmeshCount - 1].Resize(aLength);
                System.Array.Copy(aTriangles, 0, m_Triangles[m_SubmeshCount - 1].ToArray(), 0, aLength);
                m_Materials.Resize(m_SubmeshCount);

                Material newMaterial = new Material(aMaterial);
                _materials.Add(newMaterial);
                newMaterial.renderQueue = (newMaterial.renderQueue + m_SubmeshCount) + renderAdjustment;
                m_Materials[m_SubmeshCount - 1] = newMaterial;
            }

        }

        internal Vector2 m_PositionOffset;
        internal float[] m_ParentMatrix;

        public abstract void Destroy();
        internal abstract void Draw(int aSubMeshId, ref MeshInfo aMeshVertexInfo);
        internal abstract bool ValidateIsDirty();
        internal abstract AbstractMultiSpriteAttachable GetChildren(string aAttachPointPath);
        public abstract bool AttachMultiSprite(string aAttachPointPath, AbstractMultiSpriteAttachable aMultiSprite);
        public abstract bool DetachMultiSprite(string aAttachPointPath);

        public abstract bool SetAttachPointColor(string aAttachPointPath, Color aColor);

        internal abstract void SetFrameColorEffect(Color aColor);
        internal abstract void SetOverrideColorEffect(Color aColor, bool aRecursiveInAttachPoints = false);
    }
}
#endif
