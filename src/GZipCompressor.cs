/*
 * Converts a string to gzip bytes and back, using UTF-8 and SharpZipLib streams. The public
 * methods wrap a memory stream, and the private overloads do the stream work: compression is one
 * write, and decompression reads 4096-byte chunks until the input is used up.
 */
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// gzip圧縮解凍を行うためのクラス
/// </summary>
public static class GZipCompressor
{
	/// <summary>
	/// stringをgzip圧縮する
	/// </summary> 
	/// <param name="rawString">元となるstring</param> 
	/// <returns>圧縮されたByte配列</returns> 
	public static byte[] Compress(string rawString)
	{
		// 圧縮元となるstringをbyteに変換 
		var rawData = Encoding.UTF8.GetBytes(rawString);

		using(var dataMemory = new MemoryStream()) {
			Compress(dataMemory, rawData);

			// Read only after the gzip stream is disposed, since disposal writes the final block
			// and trailer; ToArray works even on a closed MemoryStream.
			return dataMemory.ToArray();
		}
	}

	/// <summary>
	/// gzip圧縮されたByte配列を解凍し、stringにして返す
	/// </summary>
	/// <param name="compressedData">圧縮されたByte配列</param>
	/// <returns>解凍されたstring</returns>
	public static string Decompress(byte[] compressedData)
	{
		using(var dataMemory = new MemoryStream()) {
			Decompress(dataMemory, compressedData);

			var rawData = dataMemory.ToArray();
			return Encoding.UTF8.GetString(rawData);
		}
	}

	private static void Compress(Stream stream, byte[] rawData)
	{
		// 圧縮ストリームの呼び出し          
		using(var gzipStream = new GZipOutputStream(stream)) {
			gzipStream.Write(rawData, 0, rawData.Length);
		}
	}

	private static void Decompress(Stream stream, byte[] compressedData)
	{
		var buffer = new byte[4096];

		using(var compressedMemory = new MemoryStream(compressedData)) {
			using(var gzipStream = new GZipInputStream(compressedMemory)) {
				var size = -1;

				// size starts at -1, so the first pass skips the write and only reads; a read of 0
				// marks the end and stops the loop.
				while(size != 0) {
					if(size > 0)
						stream.Write(buffer, 0, size);

					size = gzipStream.Read(buffer, 0, buffer.Length);
				}
			}
		}
	}
}
