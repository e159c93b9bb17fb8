/*
 * Parses a binary atlas description into per-cell rectangles and builds one material and a table
 * of per-cell UV values for the texture that goes with it. Each Load overload resolves its
 * resources and ends in the byte-array Load, which reads the header, then the optional fields its
 * version allows, then the cells, and then calls SetShader followed by SetTexture. SetTexture
 * fills m_PreCalcUVs from m_Cells, so the cells must be read before any texture is set. Unload
 * releases the texture and destroys the material.
 */
using UnityEngine;
using System;
using System.IO;

namespace BelmeZa
{
    public class TextureAtlas
    {
        /// <summary>
        /// Fixed header fields, read in this order as little-endian values by BinaryReader.
        /// </summary>
        public class AtlasHeader
        {
            public uint m_Signature;
            public ushort m_Version;
            public ushort m_NameSize;
            public byte m_PageCount;
        }

        /// <summary>
        /// One packed region of the atlas page, in texture pixels, stored in file order.
        /// </summary>
        public class Cell
        {
            public ushort m_CellId;
            public byte m_Rotated;
            public byte m_PageIndex;
            public ushort m_X;
            public ushort m_Y;
            public short m_OffsetX;
            public short m_OffsetY;
            public ushort m_Width;
            public ushort m_OriginalWidth;
            public ushort m_Height;
            public ushort m_OriginalHeight;
        }

        public RData m_RData;
        public RData m_TextureRData;
        public AtlasHeader m_FileHeader = new AtlasHeader();
        public Texture2D m_Texture;
        public Material m_Material;
        public bool m_HasGLow;
        public uint m_CellSpace;
        /// <summary>
        /// Scale applied to cell positions and sizes; 1 unless the file is version 6 or later.
        /// </summary>
        public float m_Ratio;

        public ushort m_CellCount;
        public Cell[] m_Cells;
        /// <summary>
        /// Four floats per cell, at index cellIndex * 4, filled by PreCalculateUV.
        /// </summary>
        public float[] m_PreCalcUVs;

        public Rect m_Position;

        /// <summary>
        /// Both resources must resolve to loaded assets, or an exception naming the missing
        /// resource is thrown before any parsing starts.
        /// </summary>
        public void Load(RData aAtlasRData, RData aTextureRData)
        {
            m_RData = aAtlasRData;
            m_TextureRData = aTextureRData;

            TextAsset aAtlas = (TextAsset)m_RData.target;
            if (aAtlas == null)
            {
                throw new System.Exception("Resource not found: " + m_RData.ToString());
            }

            Texture2D aTexture = (Texture2D)m_TextureRData.target;
            if (aTexture == null)
            {
                throw new System.Exception("Resource not found: " + m_TextureRData.ToString());
            }

            Load(aAtlas.bytes, aTexture);
        }

        /// <summary>
        /// m_TextureRData is left unchanged here, because the texture is passed in directly.
        /// </summary>
        public void Load(RData aAtlasRData, Texture2D aTexture)
        {
            m_RData = aAtlasRData;

            TextAsset aAtlas = (TextAsset)m_RData.target;
            if (aAtlas == null)
            {
                throw new System.Exception("Resource not found: " + m_RData.ToString());
            }

            Load(aAtlas.bytes, aTexture);
        }

        public void Load(byte[] aAtlasBytes, Texture2D aTexture2D)
        {
            using (MemoryStream aMemoryStream = new MemoryStream(aAtlasBytes))
            {
                using (BinaryReader aBinaryReader = new BinaryReader(aMemoryStream))
                {
                    // read header
                    m_FileHeader.m_Signature = aBinaryReader.ReadUInt32();
                    m_FileHeader.m_Version = aBinaryReader.ReadUInt16();
                    m_FileHeader.m_NameSize = aBinaryReader.ReadUInt16();
                    m_FileHeader.m_PageCount = aBinaryReader.ReadByte();
                    // A signature mismatch also shows up when the bytes were written with the
                    // other byte order, because ReadUInt32 is little-endian.
                    if (m_FileHeader.m_Signature != 0x41544C49) { throw new System.Exception("Wrong file format or wrong endian."); }
                    if (m_FileHeader.m_PageCount != 1) { throw new System.Exception("Multiple page is not supported."); }

                    // read new header
                    m_HasGLow = false;
                    // Older files keep these defaults, so the fields after the header are read
                    // only as far as m_Version allows: glow at 2, cell space at 4, ratio at 6.
                    m_CellSpace = 1;
                    if (m_FileHeader.m_Version >= 2)
                    {
                        m_HasGLow = (aBinaryReader.ReadByte() != 0);
                    }
                    if (m_FileHeader.m_Version >= 4)
                    {
                        m_CellSpace = aBinaryReader.ReadUInt16();
                    }
                    m_Ratio = 1.0f;
                    if (m_FileHeader.m_Version >= 6)
                    {
                        m_Ratio = aBinaryReader.ReadSingle();
                    }

                    // get texture name
                    string aTextureName = new string(aBinaryReader.ReadChars(m_FileHeader.m_NameSize)).TrimEnd('\0');

                    // get cell counts
                    m_CellCount = 0;
                    // The page count is already limited to 1 above, so this loop reads exactly one
                    // count.
                    for (int aIndex = 0; aIndex < m_FileHeader.m_PageCount; aIndex++)
                    {
                        ushort aCellCount = aBinaryReader.ReadUInt16();
                        m_CellCount += aCellCount;
                    }

                    m_Cells = new Cell[m_CellCount];
                    for (int aIndex = 0; aIndex < m_CellCount; aIndex++)
                    {
                        Cell aCell = new Cell();
                        aCell.m_CellId = aBinaryReader.ReadUInt16();
                        aCell.m_Rotated = aBinaryReader.ReadByte();
                        aCell.m_PageIndex = aBinaryReader.ReadByte();
                        aCell.m_X = aBinaryReader.ReadUInt16();
                        aCell.m_Y = aBinaryReader.ReadUInt16();
                        aCell.m_OffsetX = aBinaryReader.ReadInt16();
                        aCell.m_OffsetY = aBinaryReader.ReadInt16();
                        aCell.m_Width = aBinaryReader.ReadUInt16();
                        aCell.m_OriginalWidth = aBinaryReader.ReadUInt16();
                        aCell.m_Height = aBinaryReader.ReadUInt16();
                        aCell.m_OriginalHeight = aBinaryReader.ReadUInt16();

                        // to avoid artifact
                        if (aCell.m_Width != 0 && m_FileHeader.m_Version < 5)
                        {
                            aCell.m_X += 1;
                            aCell.m_Y += 1;
                            aCell.m_Width -= 2;
                            aCell.m_Height -= 2;
                        }

                        // The casts truncate, so X 101 at ratio 0.5 becomes 50. Offsets and
                        // original sizes keep their unscaled values.
                        if (m_Ratio != 1.0f)
                        {
                            aCell.m_X = (ushort)(aCell.m_X * m_Ratio);
                            aCell.m_Y = (ushort)(aCell.m_Y * m_Ratio);
                            aCell.m_Width = (ushort)(aCell.m_Width * m_Ratio);
                            aCell.m_Height = (ushort)(aCell.m_Height * m_Ratio);
                        }

                        m_Cells[aIndex] = aCell;
                    }

                    // SetShader runs while m_Texture may still be null or hold the previous
                    // texture; SetTexture then assigns the new texture to that material.
                    SetShader(MultiSprite.GetDefaultShader());
                    SetTexture(aTexture2D);
                }
            }
        }

        public void Unload()
        {
            // The texture asset is unloaded only in a player build; in the editor only the
            // reference is dropped.
            if (!Application.isEditor)
            {
                Resources.UnloadAsset(m_Texture);
            }
            
            m_Texture = null;

            UnityEngine.Object.DestroyImmediate(m_Material);
        }

        public void SetShader(string aShaderPath)
        {
            Shader aShader = Resources.Load<Shader>(aShaderPath);
            SetShader(aShader);
        }

        /// <summary>
        /// The previous material is destroyed before a new one is made, so one TextureAtlas owns at
        /// most one material.
        /// </summary>
        public void SetShader(Shader aShader)
        {
            if(m_Material != null)
                UnityEngine.Object.DestroyImmediate(m_Material);

            m_Material = new Material(aShader);
            m_Material.mainTexture = m_Texture;
        }

        public void SetTexture(Texture2D aTexture)
        {
            // UVs depend on texture width and height, so they are rebuilt only when no texture was
            // set before or the dimensions differ.
            bool aIsDifferentSize = m_Texture == null || m_Texture.width != aTexture.width || m_Texture.height != aTexture.height;

            m_Texture = aTexture;
            if(m_Material != null)
            {
                m_Material.mainTexture = aTexture;
            }

            if(aIsDifferentSize)
            {
                m_PreCalcUVs = new float[4 * m_CellCount];
                for(int aIndex = 0; aIndex < m_CellCount; aIndex++)
                {
                    PreCalculateUV(aIndex * 4, m_Texture, m_Cells[aIndex]);
                }
            }            
        }

        /// <summary>
        /// Stores the left u, the top v flipped from a top-down pixel Y, and then the width and
        /// height in UV units less half a texel. For a 1024x512 texture and an unrotated cell at
        /// 100,50 sized 200x100, the values are 0.0977, 0.9023, 199.5/1024 and 99.5/512. A rotated
        /// cell divides its width by the texture height and its height by the texture width.
        /// </summary>
        private void PreCalculateUV(int aPos, Texture2D aTexture, Cell aCell)
        {
            m_PreCalcUVs[aPos++] = (float)aCell.m_X / (float)aTexture.width;
            m_PreCalcUVs[aPos++] = (float)(aTexture.height - aCell.m_Y) / (float)aTexture.height;

            if (aCell.m_Rotated == 1)
            {
                m_PreCalcUVs[aPos++] = (float)aCell.m_Width / (float)aTexture.height - 0.5f / (float)aTexture.height;
                m_PreCalcUVs[aPos++] = (float)aCell.m_Height / (float)aTexture.width - 0.5f / (float)aTexture.width;
            }
            else
            {
                m_PreCalcUVs[aPos++] = (float)aCell.m_Width / (float)aTexture.width - 0.5f / (float)aTexture.width;
                m_PreCalcUVs[aPos++] = (float)aCell.m_Height / (float)aTexture.height - 0.5f / (float)aTexture.height;
            }
        }
    }
}
