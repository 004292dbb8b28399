using System.IO;

namespace GGUtil.FileIO
{
	public struct FileIOHandle
	{
		public string path;
	}

	public enum FileAccessType
	{
		Read,
	}

	public static class GGFileIO
	{
		/// <summary>
		/// Returns a stream that reads the handle's file, or null where the file does not exist.
		/// </summary>
		public static Stream OpenStream(FileIOHandle handle, FileAccessType access)
		{
			if (!File.Exists(handle.path))
				return null;

			return new FileStream(handle.path, FileMode.Open, FileAccess.Read);
		}
	}
}
