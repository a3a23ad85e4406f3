/*
 * Writes the bytes to a file, creating it or replacing an existing one.
 */
using System.IO;
public class FileTool{

	public FileTool ()
	{
	}

	public static void WriteFile(string fileName, byte[] bytes) {
		using (FileStream fs = new FileStream(fileName, FileMode.Create)) {
			fs.Write(bytes, 0, bytes.Length);
			fs.Close();
		}
	}
}
