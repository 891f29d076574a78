// Stand-in for UnityEngine.ScreenCapture: no renderer here, so it writes a blank (black) PNG of the screen's size times superSize.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		/// <summary>
		/// Unity saves the capture once the current frame has rendered; this stub writes the file
		/// before returning, so it exists at once.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int w = Screen.width * superSize, h = Screen.height * superSize;
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			byte[] ihdr = new byte[13];
			Put(ihdr, 0, (uint)w);
			Put(ihdr, 4, (uint)h);
			ihdr[8] = 8;
			ihdr[9] = 2;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
			using (FileStream f = File.Create(filename))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				Chunk(f, "IHDR", ihdr);
				Chunk(f, "IDAT", pixels.ToArray());
				Chunk(f, "IEND", new byte[0]);
			}
		}

		static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Put(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { new[] { head[4], head[5], head[6], head[7] }, data })
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			byte[] tail = new byte[4];
			Put(tail, 0, ~crc);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			s.Write(tail, 0, 4);
		}
	}
}
