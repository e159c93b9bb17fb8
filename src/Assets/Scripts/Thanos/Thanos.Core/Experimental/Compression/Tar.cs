/*
 * Reads and writes ustar-format tar archives over a BinaryReader or BinaryWriter, only one of
 * which is set depending on how the archive was opened. Writing goes through Add for each entry: a
 * 512-byte PosixHeader is filled, checksummed and written field by field, then the data follows in
 * zero-padded 512-byte blocks. Close appends the two zero blocks that end an archive. ExtractAll
 * walks headers in order, checks each checksum, creates directories and files under the
 * destination, and stops at the first all-zero header or the end of the stream.
 */
using System;
using System.IO;
using System.Text;
using Thanos.Core;
using Thanos.Exceptions;
using System.Collections.Generic;
using System.Linq;

namespace Thanos.Experimental.Compression {
	public class Tar : IDisposable {
		/// <summary>
		/// Open gives a read-only archive; Create, CreateNew and Truncate give a write-only one;
		/// any other mode throws ArgumentException.
		/// </summary>
		public Tar(string filename, FileMode mode) {
			switch (mode) {
				case FileMode.Open:
					reader = new BinaryReader(new FileStream(filename, mode, FileAccess.Read));
					break;
				case FileMode.Create:
				case FileMode.CreateNew:
				case FileMode.Truncate:
					writer = new BinaryWriter(new FileStream(filename, mode));
					break;
				default:
					throw new ArgumentException("Invalid file mode: " + mode.ToString());
			}
		}
		/// <summary>
		/// A writable stream is always used for writing even if it can also be read; a stream that
		/// is neither leaves both reader and writer null, so Add and ExtractAll then throw
		/// InvalidOperationException.
		/// </summary>
		public Tar(Stream stream) {
			if (stream.CanWrite) {
				writer = new BinaryWriter(stream);
			} else if (stream.CanRead) {
				reader = new BinaryReader(stream);
			}
		}
		/// <summary>
		/// True only in read mode over a seekable stream, the case in which ExtractAll rewinds to
		/// the start when it is done.
		/// </summary>
		public bool IsSeekable {
			get {
				return reader != null && reader.BaseStream.CanSeek;
			}
		}
		public void Flush() {
			if (writer != null) {
				writer.Flush();
			}
		}
		public void Dispose() {
			Close();
		}
		/// <summary>
		/// The end-of-archive blocks are written only in write mode and on the first Close, since
		/// the writer is nulled afterwards; a second Close or Dispose does nothing.
		/// </summary>
		public void Close() {
			if (reader != null) {
				reader.Close();
				reader = null;
			}
			if (writer != null) {
				// add two empty 512 byte blocks to mark end of archive
				byte[] emptyBlock = new byte[512 * 2];
				for (int i = 0; i < emptyBlock.Length; ++i) {
					emptyBlock[i] = 0;
				}
				writer.Write(emptyBlock, 0, emptyBlock.Length);
				writer.Close();
				writer = null;
			}
		}
		/// <summary>
		/// The fields below add up to exactly 512 bytes
		/// (100+8+8+8+12+12+8+1+100+6+2+32+32+8+8+155+12), one tar block, and they are read and
		/// written in this order.
		/// </summary>
		private class PosixHeader {
			public byte[] name = new byte[100];
			public byte[] mode = new byte[8];
			public byte[] uid = new byte[8];
			public byte[] gid = new byte[8];
			public byte[] size = new byte[12];
			public byte[] mtime = new byte[12];
			public byte[] chksum = new byte[8];
			public byte typeflag;
			public byte[] linkname = new byte[100];
			public byte[] magic = new byte[6];
			public byte[] version = new byte[2];
			public byte[] uname = new byte[32];
			public byte[] gname = new byte[32];
			public byte[] devmajor = new byte[8];
			public byte[] devminor = new byte[8];
			public byte[] prefix = new byte[155];
			public byte[] pad = new byte[12];

			/// <summary>
			/// Copies the UTF-8 bytes to the start of dest; the remaining bytes keep their zero
			/// value, which ends the string for readers, and input longer than dest makes
			/// Array.Copy throw.
			/// </summary>
			public void AssignField(byte[] dest, string input) {
				byte[] bytes = Encoding.UTF8.GetBytes(input);
				Array.Copy(bytes, dest, bytes.Length);
			}

			/// <summary>
			/// Zero-pads the octal digits to fieldSize-2, then adds a space and a NUL; e.g. 420
			/// (0644) in an 8-byte field becomes "000644 " followed by a NUL.
			/// </summary>
			public void AssignFieldOctal(byte[] dest, int value, int fieldSize) {
				string octal = Convert.ToString(value, 8);
				while (octal.Length < fieldSize - 2) {
					octal = "0" + octal;
				}
				if (octal.Length < fieldSize) {
					octal += " ";
				}
				if (octal.Length < fieldSize) {
					octal += "\0";
				}
				byte[] bytes = Encoding.UTF8.GetBytes(octal);
				Array.Copy(bytes, dest, bytes.Length);
			}
			
			/// <summary>
			/// Adds up every header byte except pad, counting the chksum field as eight spaces (8 x
			/// 32 = 256), so an all-zero header sums to exactly 256.
			/// </summary>
			public int Checksum() {
				int sum = 0;
				// name
				foreach (var b in name) {
					sum += b;
				}
				// mode
				foreach (var b in mode) {
					sum += b;
				}
				// uid
				foreach (var b in uid) {
					sum += b;
				}
				// gid
				foreach (var b in gid) {
					sum += b;
				}
				// size
				foreach (var b in size) {
					sum += b;
				}
				// mtime
				foreach (var b in mtime) {
					sum += b;
				}
				// chksum
				sum += 256;
				// typeflag
				sum += typeflag;
				// linkname
				foreach (var b in linkname) {
					sum += b;
				}
				// magic
				foreach (var b in magic) {
					sum += b;
				}
				// version
				foreach (var b in version) {
					sum += b;
				}
				// uname
				foreach (var b in uname) {
					sum += b;
				}
				// gname
				foreach (var b in gname) {
					sum += b;
				}
				// devmajor
				foreach (var b in devmajor) {
					sum += b;
				}
				// devminor
				foreach (var b in devminor) {
					sum += b;
				}
				// prefix
				foreach (var b in prefix) {
					sum += b;
				}

				return sum;
			}
		};

		private BinaryReader reader;
		private BinaryWriter writer;
		
		/// <summary>
		/// Decodes the bytes up to the first NUL, or the whole array when there is none.
		/// </summary>
		private string CStringToString(byte[] cstr) {
			int firstNullByteIndex = Array.FindIndex(cstr, x => x == 0);
			if (firstNullByteIndex >= 0) {
				return Encoding.UTF8.GetString(cstr, 0, firstNullByteIndex);
			} else {
				return Encoding.UTF8.GetString(cstr);
			}
		}
		
		/// <summary>
		/// Each pass reads one 512-byte header and, for files, the data blocks after it; only read
		/// mode is allowed.
		/// </summary>
		public void ExtractAll(string destDir) {
			if (reader == null) {
				throw new InvalidOperationException("TAR not opened in read mode.");
			}
			try {
				while (true) {
					PosixHeader posixHeader = new PosixHeader();

					// name
					reader.Read(posixHeader.name, 0, posixHeader.name.Length);
					// mode
					reader.Read(posixHeader.mode, 0, posixHeader.mode.Length);
					// uid
					reader.Read(posixHeader.uid, 0, posixHeader.uid.Length);
					// gid
					reader.Read(posixHeader.gid, 0, posixHeader.gid.Length);
					// size
					reader.Read(posixHeader.size, 0, posixHeader.size.Length);
					// mtime
					reader.Read(posixHeader.mtime, 0, posixHeader.mtime.Length);
					// chksum
					reader.Read(posixHeader.chksum, 0, posixHeader.chksum.Length);
					// type flag
					posixHeader.typeflag = reader.ReadByte();
					// linkname
					reader.Read(posixHeader.linkname, 0, posixHeader.linkname.Length);
					// magic
					reader.Read(posixHeader.magic, 0, posixHeader.magic.Length);
					// version
					reader.Read(posixHeader.version, 0, posixHeader.version.Length);
					// uname
					reader.Read(posixHeader.uname, 0, posixHeader.uname.Length);
					// gname
					reader.Read(posixHeader.gname, 0, posixHeader.gname.Length);
					// devmajor
					reader.Read(posixHeader.devmajor, 0, posixHeader.devmajor.Length);
					// devminor
					reader.Read(posixHeader.devminor, 0, posixHeader.devminor.Length);
					// prefix
					reader.Read(posixHeader.prefix, 0, posixHeader.prefix.Length);
					// pad
					reader.Read(posixHeader.pad, 0, posixHeader.pad.Length);


					// Reaching this check with the end marker relies on the 256 floor from
					// Checksum, which any non-empty header exceeds.
					int checksum = posixHeader.Checksum();
					if (checksum == 256) { // an empty entry marks the end of the archive.
						break;
					} else {
						// The stored checksum is octal text; Trim strips the trailing space or NUL
						// padding before it is parsed.
						if (Convert.ToInt32(CStringToString(posixHeader.chksum).Trim(), 8) != checksum) {
							throw new Thanos.Exceptions.InvalidDataException("Invalid tar file. checksum invalid");
						}
						// A header whose magic is not "ustar" is still accepted when its version
						// bytes are '0','0'.
						if (Encoding.UTF8.GetString(posixHeader.magic, 0, 5) != "ustar") {
							if (posixHeader.version[0] != '0' || posixHeader.version[1] != '0') {
								throw new Thanos.Exceptions.InvalidDataException("Invalid tar file. magic and version mismatched");
							}
						}
						string prefix = CStringToString(posixHeader.prefix);
						string filenameInArchive = CStringToString(posixHeader.name);
						// Path.Combine with an empty prefix returns just the name, so entries
						// without a prefix keep their plain name.
						if (posixHeader.prefix[0] != '\n') {
							filenameInArchive = Path.Combine(prefix, filenameInArchive);
						}

						// Size is octal text, e.g. "00000001750" gives 1000 bytes.
						long size = Convert.ToInt64(CStringToString(posixHeader.size).Trim(), 8);

						// Every entry path is resolved and checked against the destination before
						// anything is created.
						string entryPath = GetExtractionPath(destDir, filenameInArchive);

						if (posixHeader.typeflag == '5') {
							Directory.CreateDirectory(entryPath);
						} else {
							string destDirectoryName = Path.GetDirectoryName(entryPath);
							if (!Directory.Exists(destDirectoryName)) {
								Directory.CreateDirectory(destDirectoryName);
							}
							using (FileStream streamWriter = File.Create(entryPath)) {
								byte[] buffer = new byte[512];
								// Data takes whole 512-byte blocks so the next header stays
								// aligned; for size 1000 two blocks are read, writing 512 then 488
								// bytes.
								for (long i = 0; i < size; i += 512) {
									reader.Read(buffer, 0, 512);
									
									int numToWrite = (int)Math.Min(512, size - i);

									streamWriter.Write(buffer, 0, numToWrite);
								}
							}
						}
					}
				}
			} catch (EndOfStreamException) {}

			// restore read head to start of archive
			if (reader.BaseStream.CanSeek) {
				// Rewinding lets ExtractAll be called again on the same Tar.
				reader.BaseStream.Seek(0, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// An empty destDir means the current directory; e.g. base "/out" with entry "../x"
		/// resolves to "/x", which lacks the "/out/" prefix and throws.
		/// </summary>
		private static string GetExtractionPath(string destDir, string entryName) {
			string baseDir = Path.GetFullPath(string.IsNullOrEmpty(destDir) ? "." : destDir);
			string fullPath = Path.GetFullPath(Path.Combine(baseDir, entryName));
			string separator = Path.DirectorySeparatorChar.ToString();
			string basePrefix = baseDir.EndsWith(separator) ? baseDir : baseDir + separator;
			// The added separator stops a sibling such as "/output" from matching base "/out".
			if (fullPath != baseDir && !fullPath.StartsWith(basePrefix, StringComparison.Ordinal)) {
				throw new Thanos.Exceptions.InvalidDataException("Invalid tar file. entry path outside destination: " + entryName);
			}
			return fullPath;
		}

		/// <summary>
		/// Whole seconds since 1970-01-01 UTC, with any fraction truncated.
		/// </summary>
		private static long DateTimeToUnixTimestamp(DateTime time) {
			return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than asked; it stops when the buffer is
		/// full or Read returns 0, so only the last block can come back short.
		/// </summary>
		private static int ReadBlock(Stream stream, byte[] buffer) {
			int total = 0;
			int bytesRead;
			while (total < buffer.Length && (bytesRead = stream.Read(buffer, total, buffer.Length - total)) > 0) {
				total += bytesRead;
			}
			return total;
		}

		/// <summary>
		/// Relative paths of directory entries already written, so later Add calls skip parent
		/// entries they already have.
		/// </summary>
		HashSet<string> directorySet = new HashSet<string>();

		/// <summary>
		/// filename is stored relative to basePath with '/' separators; with addParentDirectories,
		/// missing parent directory entries are written first so they come before their contents.
		/// </summary>
		public void Add(string filename, string basePath, bool addParentDirectories = true) {
			if (writer == null) {
				throw new InvalidOperationException("TAR not opened in write mode.");
			}

			string relativePath = PathUtils.MakeRelativePath(filename, basePath).Replace(Path.DirectorySeparatorChar, '/');

			// Add Parent directories first
			if (addParentDirectories) {
				var splitPath = relativePath.Split('/');
				for (int i = 0; i < splitPath.Length - 1; ++i) {
					// For "a/b/c.txt" this yields "a" and then "a/b", each added by a recursive
					// call that does not add parents again.
					string parentDirectory = PathUtils.CombinePath(splitPath.Take(i + 1).ToArray());

					if (!directorySet.Contains(parentDirectory) && !string.IsNullOrEmpty(parentDirectory)) {
						Add(Path.Combine(basePath, parentDirectory), basePath, false);
					}
				}
			}

			FileInfo fileInfo = new FileInfo(filename);
			bool isDirectory = (fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
			bool isSymlink = (fileInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
			// Reparse points are skipped entirely: no header and no data are written for them.
			if (isSymlink) {
				Console.WriteLine("Ignoring symlink {0} for now...", filename);
				return;
			}

			PosixHeader posixHeader = new PosixHeader();

			// Below 100 characters the path fits in name; up to 255 it is split at the last '/'
			// within the first 155 characters into prefix and name; longer paths, or no usable
			// slash, throw.
			if (relativePath.Length >= 256) {
				throw new ArgumentException("Filename is too long.");
			} else if (relativePath.Length < 100) {
				posixHeader.AssignField(posixHeader.name, relativePath);
			} else {
				string firstSection = relativePath.Substring(0, Math.Min(relativePath.Length, 155));
				int lastSlash = firstSection.LastIndexOf('/');
				if (lastSlash > 0) {
					posixHeader.AssignField(posixHeader.prefix, relativePath.Substring(0, lastSlash));
					posixHeader.AssignField(posixHeader.name, relativePath.Substring(lastSlash + 1));
				} else {
					throw new ArgumentException("Filename is too long.");
				}
			}

			posixHeader.AssignFieldOctal(posixHeader.mode, Convert.ToInt32(isDirectory ? "0755" : "0644", 8), posixHeader.mode.Length);
			posixHeader.AssignFieldOctal(posixHeader.uid, 0, posixHeader.uid.Length);
			posixHeader.AssignFieldOctal(posixHeader.gid, 0, posixHeader.gid.Length);
			// Size is stored from an int cast, in octal, in a 12-byte field.
			posixHeader.AssignFieldOctal(posixHeader.size, isDirectory ? 0 : (int)fileInfo.Length, posixHeader.size.Length);
			posixHeader.AssignFieldOctal(posixHeader.mtime, (int)DateTimeToUnixTimestamp(fileInfo.LastWriteTimeUtc), posixHeader.mtime.Length);
			posixHeader.typeflag = (byte)'0';
			if (isDirectory) {
				posixHeader.typeflag = (byte)'5';
				directorySet.Add(relativePath);
			}
			posixHeader.AssignField(posixHeader.magic, "ustar");
			posixHeader.AssignField(posixHeader.version, "00");
			posixHeader.AssignField(posixHeader.uname, "root");
			posixHeader.AssignField(posixHeader.gname, "root");
			posixHeader.AssignFieldOctal(posixHeader.devmajor, 0, posixHeader.devmajor.Length);
			posixHeader.AssignFieldOctal(posixHeader.devminor, 0, posixHeader.devminor.Length);

			// The checksum is taken after every other field is set, while chksum is still blank,
			// as Checksum expects.
			posixHeader.AssignFieldOctal(posixHeader.chksum, posixHeader.Checksum(), posixHeader.chksum.Length);

			// name
			writer.Write(posixHeader.name, 0, posixHeader.name.Length);
			// mode
			writer.Write(posixHeader.mode, 0, posixHeader.mode.Length);
			// uid
			writer.Write(posixHeader.uid, 0, posixHeader.uid.Length);
			// gid
			writer.Write(posixHeader.gid, 0, posixHeader.gid.Length);
			// size
			writer.Write(posixHeader.size, 0, posixHeader.size.Length);
			// mtime
			writer.Write(posixHeader.mtime, 0, posixHeader.mtime.Length);
			// chksum
			writer.Write(posixHeader.chksum, 0, posixHeader.chksum.Length);
			// type flag
			writer.Write(posixHeader.typeflag);
			// linkname
			writer.Write(posixHeader.linkname, 0, posixHeader.linkname.Length);
			// magic
			writer.Write(posixHeader.magic, 0, posixHeader.magic.Length);
			// version
			writer.Write(posixHeader.version, 0, posixHeader.version.Length);
			// uname
			writer.Write(posixHeader.uname, 0, posixHeader.uname.Length);
			// gname
			writer.Write(posixHeader.gname, 0, posixHeader.gname.Length);
			// devmajor
			writer.Write(posixHeader.devmajor, 0, posixHeader.devmajor.Length);
			// devminor
			writer.Write(posixHeader.devminor, 0, posixHeader.devminor.Length);
			// prefix
			writer.Write(posixHeader.prefix, 0, posixHeader.prefix.Length);
			// pad
			writer.Write(posixHeader.pad, 0, posixHeader.pad.Length);

			// Whole 512-byte blocks are always written, and clearing the buffer after each write
			// zero-fills the tail of the final block, e.g. a 1000-byte file takes two blocks with
			// 24 padding bytes.
			if (!isDirectory) {
				byte[] buffer = new byte[512];
				using (FileStream stream = File.OpenRead(filename)) {
					while (stream.Read(buffer, 0, buffer.Length) > 0) {
						writer.Write(buffer, 0, buffer.Length);
						// Clear the buffer.
						Array.Clear(buffer, 0, buffer.Length);
					}
				}
			}

			// Write data out now.
			writer.Flush();
		}
		/// <summary>
		/// Writes one entry from a stream under the given archive name as-is; a null stream makes a
		/// directory entry, and a non-null stream must support Length.
		/// </summary>
		public void Add(string filename, Stream stream) {
			if (writer == null) {
				throw new InvalidOperationException("TAR not opened in write mode.");
			}

			// Directory entries added here are not put into directorySet.
			bool isDirectory = stream == null;

			PosixHeader posixHeader = new PosixHeader();

			if (filename.Length >= 256) {
				throw new ArgumentException("Filename is too long.");
			} else if (filename.Length < 100) {
				posixHeader.AssignField(posixHeader.name, filename);
			} else {
				string firstSection = filename.Substring(0, Math.Min(filename.Length, 155));
				int lastSlash = firstSection.LastIndexOf('/');
				if (lastSlash > 0) {
					posixHeader.AssignField(posixHeader.prefix, filename.Substring(0, lastSlash));
					posixHeader.AssignField(posixHeader.name, filename.Substring(lastSlash + 1));
				} else {
					throw new ArgumentException("Filename is too long.");
				}
			}

			posixHeader.AssignFieldOctal(posixHeader.mode, Convert.ToInt32(isDirectory ? "0755" : "0644", 8), posixHeader.mode.Length);
			posixHeader.AssignFieldOctal(posixHeader.uid, 0, posixHeader.uid.Length);
			posixHeader.AssignFieldOctal(posixHeader.gid, 0, posixHeader.gid.Length);
			posixHeader.AssignFieldOctal(posixHeader.size, isDirectory ? 0 : (int)stream.Length, posixHeader.size.Length);
			// Streams carry no file time, so the current UTC time is stored.
			posixHeader.AssignFieldOctal(posixHeader.mtime, (int)DateTimeToUnixTimestamp(DateTime.UtcNow), posixHeader.mtime.Length);
			posixHeader.typeflag = (byte)'0';
			if (isDirectory) {
				posixHeader.typeflag = (byte)'5';
			}
			posixHeader.AssignField(posixHeader.magic, "ustar");
			posixHeader.AssignField(posixHeader.version, "00");
			posixHeader.AssignField(posixHeader.uname, "root");
			posixHeader.AssignField(posixHeader.gname, "root");
			posixHeader.AssignFieldOctal(posixHeader.devmajor, 0, posixHeader.devmajor.Length);
			posixHeader.AssignFieldOctal(posixHeader.devminor, 0, posixHeader.devminor.Length);

			posixHeader.AssignFieldOctal(posixHeader.chksum, posixHeader.Checksum(), posixHeader.chksum.Length);

			// name
			writer.Write(posixHeader.name, 0, posixHeader.name.Length);
			// mode
			writer.Write(posixHeader.mode, 0, posixHeader.mode.Length);
			// uid
			writer.Write(posixHeader.uid, 0, posixHeader.uid.Length);
			// gid
			writer.Write(posixHeader.gid, 0, posixHeader.gid.Length);
			// size
			writer.Write(posixHeader.size, 0, posixHeader.size.Length);
			// mtime
			writer.Write(posixHeader.mtime, 0, posixHeader.mtime.Length);
			// chksum
			writer.Write(posixHeader.chksum, 0, posixHeader.chksum.Length);
			// type flag
			writer.Write(posixHeader.typeflag);
			// linkname
			writer.Write(posixHeader.linkname, 0, posixHeader.linkname.Length);
			// magic
			writer.Write(posixHeader.magic, 0, posixHeader.magic.Length);
			// version
			writer.Write(posixHeader.version, 0, posixHeader.version.Length);
			// uname
			writer.Write(posixHeader.uname, 0, posixHeader.uname.Length);
			// gname
			writer.Write(posixHeader.gname, 0, posixHeader.gname.Length);
			// devmajor
			writer.Write(posixHeader.devmajor, 0, posixHeader.devmajor.Length);
			// devminor
			writer.Write(posixHeader.devminor, 0, posixHeader.devminor.Length);
			// prefix
			writer.Write(posixHeader.prefix, 0, posixHeader.prefix.Length);
			// pad
			writer.Write(posixHeader.pad, 0, posixHeader.pad.Length);

			if (!isDirectory) {
				byte[] buffer = new byte[512];

				// ReadBlock fills each block fully unless the stream ends, and the cleared buffer
				// pads the last block with zeros.
				while (ReadBlock(stream, buffer) > 0) {
					writer.Write(buffer, 0, buffer.Length);
					// Clear the buffer
					Array.Clear(buffer, 0, buffer.Length);
				}
			}

			// Write data out now.
			writer.Flush();
		}

		/// <summary>
		/// Each file gets its own parent directory entries; directorySet keeps shared parents from
		/// being repeated across files.
		/// </summary>
		public void AddFiles(string[] files, string baseDir) {
			foreach (string path in files) {
				Add(path, baseDir);
			}
		}
	}
}
