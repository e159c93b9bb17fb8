using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

// TextureAtlas reads the binary atlas files of the MultiSprites and works out each cell's UVs on its texture.
public class TextureAtlasTests
{
	private static byte[] AtlasFile(ushort aVersion, float aRatio, params ushort[][] aCells)
	{
		var stream = new MemoryStream();
		var writer = new BinaryWriter(stream);
		// RefusesOtherFilesAndSeveralPages zeroes the first byte of this value to make the file
		// unrecognised.
		writer.Write(0x41544C49u);
		writer.Write(aVersion);
		writer.Write((ushort)8);
		// This byte sits at offset 8 (4 + 2 + 2) and is the page count, 1. The refusal test sets
		// it to 2.
		writer.Write((byte)1);
		// Versions 2, 4 and 6 add the glow flag, the cell space (2) and the ratio, in that order.
		if (aVersion >= 2) writer.Write((byte)1);
		if (aVersion >= 4) writer.Write((ushort)2);
		if (aVersion >= 6) writer.Write(aRatio);
		// BinaryWriter writes a char array's bytes with no length prefix.
		writer.Write("Game.png".ToCharArray());
		writer.Write((ushort)aCells.Length);
		foreach (ushort[] cell in aCells)
		{
			// id, rotated, page, x, y, offX, offY, w, origW, h, origH
			writer.Write(cell[0]); writer.Write((byte)cell[1]); writer.Write((byte)0);
			writer.Write(cell[2]); writer.Write(cell[3]); writer.Write((short)0); writer.Write((short)0);
			// Width and height are each written twice, as the cell's size and its original size.
			writer.Write(cell[4]); writer.Write(cell[4]); writer.Write(cell[5]); writer.Write(cell[5]);
		}
		return stream.ToArray();
	}

	[Fact]
	public void ReadsCellsAndTheirUVs()
	{
		LocalizationTests.UseRepositoryResources();
		var texture = new Texture2D(256, 128);

		// Version 1: cells are inset by one pixel; a rotated cell swaps its size against the texture.
		var atlas = new TextureAtlas();
		// Cells are { id, rotated, x, y, w, h }. With the version 1 inset, x 10 becomes 11, width
		// 34 becomes 32 and height 18 becomes 16.
		atlas.Load(AtlasFile(1, 1f, new ushort[] { 7, 0, 10, 20, 34, 18 }, new ushort[] { 8, 1, 0, 0, 66, 34 }), texture);
		Assert.Equal(2, atlas.m_CellCount);
		Assert.Equal(11, atlas.m_Cells[0].m_X);
		Assert.Equal(32, atlas.m_Cells[0].m_Width);
		Assert.False(atlas.m_HasGLow);
		Assert.Same(texture, atlas.m_Material.mainTexture);
		// v flips from the top: y 20 + 1 = 21 gives (128 − 21) / 128. Width and height lose half a
		// texel.
		Assert.Equal(new[] { 11f / 256, (128f - 21) / 128, 32f / 256 - 0.5f / 256, 16f / 128 - 0.5f / 128 },
			atlas.m_PreCalcUVs[0..4]);
		// The rotated cell, 66 × 34, is 64 × 32 after the inset and is read with its sizes
		// swapped.
		Assert.Equal(64f / 128 - 0.5f / 128, atlas.m_PreCalcUVs[6]);
		Assert.Equal(32f / 256 - 0.5f / 256, atlas.m_PreCalcUVs[7]);

		// Version 6: no inset, positions scaled by the file's ratio, glow and cell space read.
		atlas = new TextureAtlas();
		atlas.Load(AtlasFile(6, 0.5f, new ushort[] { 7, 0, 10, 20, 34, 18 }), texture);
		Assert.True(atlas.m_HasGLow);
		Assert.Equal(2u, atlas.m_CellSpace);
		// At ratio 0.5, x 10 becomes 5, width 34 becomes 17 and height 18 becomes 9.
		Assert.Equal(5, atlas.m_Cells[0].m_X);
		Assert.Equal(17, atlas.m_Cells[0].m_Width);
		Assert.Equal(9, atlas.m_Cells[0].m_Height);
	}

	[Fact]
	public void RefusesOtherFilesAndSeveralPages()
	{
		LocalizationTests.UseRepositoryResources();
		byte[] file = AtlasFile(1, 1f);
		file[0] = 0;
		// Throws needs exactly System.Exception, not a subclass.
		Assert.Throws<System.Exception>(() => new TextureAtlas().Load(file, new Texture2D(4, 4)));
		file = AtlasFile(1, 1f);
		file[8] = 2;
		Assert.Throws<System.Exception>(() => new TextureAtlas().Load(file, new Texture2D(4, 4)));
	}
}
