using System.IO;
using System.Text;
using Thanos.Experimental.Compression;
using Xunit;

// Tar writes and reads ustar archives (Thanos.Core).
public class ThanosTarTests
{
	private static byte[] Archive(params (string name, string text)[] aEntries)
	{
		var stream = new MemoryStream();
		using (var tar = new Tar(stream))
		{
			foreach (var entry in aEntries)
			{
				// A null text adds a folder entry.
				tar.Add(entry.name, entry.text == null ? null : new MemoryStream(Encoding.UTF8.GetBytes(entry.text)));
			}
		}
		// Disposing the Tar finishes the archive. MemoryStream.ToArray still works after it is
		// closed.
		return stream.ToArray();
	}

	// Files (one past 512 bytes, one with a path longer than the 100-byte name field) and a folder come back out.
	[Fact]
	public void ArchiveWrittenThenExtracted()
	{
		// With "/b.txt" this is 127 characters, past the 100-byte name field.
		string longDir = new string('d', 80) + "/" + new string('e', 40);
		// 700 bytes spans two 512-byte data blocks.
		string big = new string('x', 700);
		byte[] bytes = Archive(("saves", null), ("saves/a.txt", "hello"), (longDir + "/b.txt", big));
		// The whole archive is padded to 512-byte blocks.
		Assert.Equal(0, bytes.Length % 512);

		string dest = Path.Combine(Path.GetTempPath(), "tar_" + System.Guid.NewGuid().ToString("N"));
		using (var tar = new Tar(new MemoryStream(bytes, false)))
		{
			tar.ExtractAll(dest);
		}
		Assert.True(Directory.Exists(Path.Combine(dest, "saves")));
		Assert.Equal("hello", File.ReadAllText(Path.Combine(dest, "saves", "a.txt")));
		Assert.Equal(big, File.ReadAllText(Path.Combine(dest, longDir, "b.txt")));
		Directory.Delete(dest, true);
	}

	// A damaged header and an entry leading out of the destination are refused.
	[Fact]
	public void DamagedOrEscapingEntriesAreRefused()
	{
		string dest = Path.Combine(Path.GetTempPath(), "tar_" + System.Guid.NewGuid().ToString("N"));
		byte[] damaged = Archive(("a.txt", "hello"));
		// Changing the name's first byte leaves the stored header checksum wrong.
		damaged[0] = (byte)'b';
		using (var tar = new Tar(new MemoryStream(damaged, false)))
		{
			Assert.Throws<Thanos.Exceptions.InvalidDataException>(() => tar.ExtractAll(dest));
		}
		using (var tar = new Tar(new MemoryStream(Archive(("../evil.txt", "x")), false)))
		{
			Assert.Throws<Thanos.Exceptions.InvalidDataException>(() => tar.ExtractAll(dest));
		}
		// Nothing is written outside the destination before the refusal.
		Assert.False(File.Exists(Path.Combine(dest, "..", "evil.txt")));
	}
}
