/*
 * Writes and reads the metadata block at the start of a save file. The block holds a
 * SaveFileMetaDataHeader, the build version as 2-byte chars, then a preview header, both weapon
 * names and the preview footer. The preview part is read back only when HasSaveFilePreview accepts
 * the stored version. MetaDataBytesSize, SetMetaDataForFile, LoadMetaDataFromFile and
 * GetMetaDataOffset must keep the same order and size arithmetic.
 */
using System;
using System.Runtime.CompilerServices;
using GGUtil.FileIO;
using AOT;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using System.Linq;


public static class UnsafeSaveUtil
{
	/// <summary>
	/// Oldest version, 0.0.1, whose saves are read as carrying a preview section.
	/// </summary>
	private const int SAVE_PREVIEW_MIN_PATCH = 1;
	private const int SAVE_PREVIEW_MIN_MINOR = 0;
	private const int SAVE_PREVIEW_MIN_MAJOR = 0;

	/// <summary>
	/// Sums exactly what SetMetaDataForFile writes, counting strings at 2 bytes per char, so a
	/// 7-char version adds 14 bytes.
	/// </summary>
	public static int MetaDataBytesSize(string gameVersion, SaveFilePreviewData saveFilePreviewData)
	{
		var size = UnsafeUtility.SizeOf<SaveFileMetaDataHeader>();
		size += gameVersion.Length * 2; // 2 bytes per char
		size += UnsafeUtility.SizeOf<SaveFilePreviewDataHeader>();
		size += saveFilePreviewData.primaryWeaponName.Length * 2; // 2 bytes per char
		size += saveFilePreviewData.secondaryWeaponName.Length * 2; // 2 bytes per char
		size += UnsafeUtility.SizeOf<SaveFilePreviewDataFooter>();
		return size;
	}

	/// <summary>
	/// bytes must be at least MetaDataBytesSize(gameVersion, previewData) long, because every write
	/// goes through a raw pointer. The preview part is always written, whatever the version.
	/// </summary>
	public static unsafe void SetMetaDataForFile(byte[] bytes, string gameVersion, SaveFilePreviewData previewData)
	{
		var metaHeader = new SaveFileMetaDataHeader();
		var previewHeader = new SaveFilePreviewDataHeader();

		// Stored as UTC ticks; SaveFileMetaData.GetTime converts them to local time.
		metaHeader.ticks = DateTime.UtcNow.Ticks;
		metaHeader.buildVersionLength = gameVersion.Length;
		
		previewHeader.primaryWeaponNameLength = previewData.primaryWeaponName.Length;
		previewHeader.secondaryWeaponNameLength = previewData.secondaryWeaponName.Length;

		fixed (void* ptr = bytes)
		{
			UnsafeUtility.CopyStructureToPtr(ref metaHeader, ptr);

			// Typed as char* so each increment below advances 2 bytes, matching the size
			// arithmetic.
			var writePtr = (char*)((byte*)ptr + UnsafeUtility.SizeOf<SaveFileMetaDataHeader>());

			for (var i = 0; i < gameVersion.Length; ++i)
			{
				*writePtr = gameVersion[i];
				++writePtr;
			}

			UnsafeUtility.CopyStructureToPtr(ref previewHeader, writePtr);

			writePtr = (char*)((byte*)writePtr + UnsafeUtility.SizeOf<SaveFilePreviewDataHeader>());

			for (var i = 0; i < previewData.primaryWeaponName.Length; ++i)
			{
				*writePtr = previewData.primaryWeaponName[i];
				++writePtr;
			}

			for (var i = 0; i < previewData.secondaryWeaponName.Length; ++i)
			{
				*writePtr = previewData.secondaryWeaponName[i];
				++writePtr;
			}

			// The footer follows the secondary name directly, with no gap.
			UnsafeUtility.CopyStructureToPtr(ref previewData.footer, writePtr);
		}
	}

	/// <summary>
	/// Reads the same layout back in order. If the stream cannot be opened, both outputs keep
	/// exists false and only fileName is filled.
	/// </summary>
	public static unsafe void LoadMetaDataFromFile(FileIOHandle handle, out SaveFileMetaData metaData, out SaveFilePreviewData previewData)
	{
		metaData = new SaveFileMetaData();
		previewData = new SaveFilePreviewData();
		metaData.fileName = handle.path;
		var stream = GGFileIO.OpenStream(handle, FileAccessType.Read);

		if (stream == null)
		{
			return;
		}
		
		using (stream)
		{
			metaData.exists = true;
			
			var readBytes = new byte[UnsafeUtility.SizeOf<SaveFileMetaDataHeader>()];
			stream.Read(readBytes, 0, readBytes.Length);
			var metaHeader = new SaveFileMetaDataHeader();

			fixed (void* ptr = readBytes)
				UnsafeUtility.CopyPtrToStructure(ptr, out metaHeader);

			metaData.ticks = metaHeader.ticks;

			// StringByteCount throws FormatException for a negative or oversized length before
			// anything is allocated.
			readBytes = new byte[StringByteCount(metaHeader.buildVersionLength)]; // string is 2 bytes per char
			stream.Read(readBytes, 0, readBytes.Length);

			fixed (void* ptr = readBytes)
			{
				var gameVersionPtr = (char*)ptr;
				metaData.buildVersion = new string(gameVersionPtr, 0, metaHeader.buildVersionLength);
			}

			// A version that fails HasSaveFilePreview leaves previewData.exists false, and reading
			// stops after the version.
			if (HasSaveFilePreview(metaData.buildVersion))
			{
				previewData.exists = true;
				readBytes = new byte[UnsafeUtility.SizeOf<SaveFilePreviewDataHeader>()];
				stream.Read(readBytes, 0, readBytes.Length);
				var previewHeader = new SaveFilePreviewDataHeader();

				fixed (void* ptr = readBytes)
					UnsafeUtility.CopyPtrToStructure(ptr, out previewHeader);

				var primaryByteCount = StringByteCount(previewHeader.primaryWeaponNameLength);
				var secondaryByteCount = StringByteCount(previewHeader.secondaryWeaponNameLength);
				// Summed as long so two valid counts cannot wrap past int.MaxValue.
				if ((long)primaryByteCount + secondaryByteCount > int.MaxValue)
					throw new FormatException("Save file preview header has invalid weapon name lengths.");

				readBytes = new byte[primaryByteCount + secondaryByteCount];
				stream.Read(readBytes, 0, readBytes.Length);

				fixed (void* ptr = readBytes)
				{
					var previewDataPtr = (char*)ptr;
					previewData.primaryWeaponName = new string(previewDataPtr, 0, previewHeader.primaryWeaponNameLength);
					// The second name begins primaryByteCount bytes after the first.
					previewDataPtr = (char*)((byte*)ptr + primaryByteCount); // string is 2 bytes per char
					previewData.secondaryWeaponName = new string(previewDataPtr, 0, previewHeader.secondaryWeaponNameLength);
				}
				
				readBytes = new byte[UnsafeUtility.SizeOf<SaveFilePreviewDataFooter>()];
				stream.Read(readBytes, 0, readBytes.Length);

				fixed (void* ptr = readBytes)
					UnsafeUtility.CopyPtrToStructure(ptr, out previewData.footer);
			}
		}
	}

	/// <summary>
	/// Returns the byte offset where save data starts after the metadata block, throwing
	/// FormatException whenever the remaining bytes are too few for the next part. For example, a
	/// header of H bytes and the version "0.0.0-a" give H + 14.
	/// </summary>
	public static unsafe int GetMetaDataOffset(byte[] bytes)
	{
		int offset = 0;
		if (bytes == null || bytes.Length < UnsafeUtility.SizeOf<SaveFileMetaDataHeader>())
			throw new FormatException("Save file is too short to contain a meta data header.");

		fixed (void* ptr = bytes)
		{
			UnsafeUtility.CopyPtrToStructure(ptr, out SaveFileMetaDataHeader metaHeader);
			offset += UnsafeUtility.SizeOf<SaveFileMetaDataHeader>();
			var readPtr = (char*)((byte*)ptr + offset);

			var gameVersionByteCount = StringByteCount(metaHeader.buildVersionLength);
			if (gameVersionByteCount > bytes.Length - offset)
				throw new FormatException("Save file meta data header has an invalid build version length.");

			var gameVersion = new string(readPtr, 0, metaHeader.buildVersionLength);
			offset += gameVersionByteCount;
			
			if (HasSaveFilePreview(gameVersion))
			{
				if (UnsafeUtility.SizeOf<SaveFilePreviewDataHeader>() > bytes.Length - offset)
					throw new FormatException("Save file is too short to contain a preview header.");

				readPtr = (char*)((byte*)ptr + offset);
				UnsafeUtility.CopyPtrToStructure(readPtr, out SaveFilePreviewDataHeader previewHeader);

				offset += UnsafeUtility.SizeOf<SaveFilePreviewDataHeader>();

				var primaryByteCount = StringByteCount(previewHeader.primaryWeaponNameLength);
				var secondaryByteCount = StringByteCount(previewHeader.secondaryWeaponNameLength);
				// Checks both names and the footer together against what remains, using long to
				// avoid overflow.
				if ((long)primaryByteCount + secondaryByteCount + UnsafeUtility.SizeOf<SaveFilePreviewDataFooter>() > bytes.Length - offset)
					throw new FormatException("Save file preview header has invalid weapon name lengths.");

				offset += primaryByteCount;
				offset += secondaryByteCount;
				offset += UnsafeUtility.SizeOf<SaveFilePreviewDataFooter>();
			}
		}

		return offset;
	}

	private static int StringByteCount(int length)
	{
		// Rejects negatives and any length whose doubling would overflow int, such as
		// 1,073,741,824.
		if (length < 0 || length > int.MaxValue / 2)
			throw new FormatException("Save file contains an invalid string length.");
		return length * 2; // 2 bytes per char
	}

	/// <summary>
	/// Parses the part before the first '-' as major.minor.patch and compares it with the minimum,
	/// so "0.0.1-a" passes and "0.0.0-a" fails. A version missing '-' or '.' logs a warning and
	/// returns false. Non-numeric parts, or fewer than three numbers, make the parse or the
	/// indexing throw.
	/// </summary>
	private static bool HasSaveFilePreview(string gameVersion)
	{
		if(!gameVersion.Contains("-") || !gameVersion.Contains(".")) // requires futher checking if game version doesn't match format
		{
			Debug.LogWarning($"UnsafeSaveUtil::HasSaveFilePreview({gameVersion}) || Version does not match expected format!");
			return false;
		}
		
		var gameVersionSplit = gameVersion.Split('-')[0].Split('.');
		var major = int.Parse(gameVersionSplit[0]);
		var minor = int.Parse(gameVersionSplit[1]);
		var patch = int.Parse(gameVersionSplit[2]);

		if (major > SAVE_PREVIEW_MIN_MAJOR) return true;
		if (major < SAVE_PREVIEW_MIN_MAJOR) return false;
		if (minor > SAVE_PREVIEW_MIN_MINOR) return true;
		if (minor < SAVE_PREVIEW_MIN_MINOR) return false;
		return patch >= SAVE_PREVIEW_MIN_PATCH; // major == 0 && minor == 0 && patch >= SAVE_PREVIEW_MIN_PATCH
	}

	/// <summary>
	/// The caller keeps offset + SizeOf&lt;T&gt; within the array, since the copy goes straight
	/// through its pointer.
	/// </summary>
	public static unsafe void CopyByteArrayToStructure<T>(NativeArray<byte> array, int offset, out T output) where T : struct
	{
		var arrayPtr = (byte*)NativeArrayUnsafeUtility.GetUnsafePtr(array);
		UnsafeUtility.CopyPtrToStructure(arrayPtr + offset, out output);
	}

	public static unsafe void CopyStructureToByteArray<T>(ref T input, NativeArray<byte> array, int offset) where T : struct
	{
		var arrayPtr = (byte*)NativeArrayUnsafeUtility.GetUnsafePtr(array);
		UnsafeUtility.CopyStructureToPtr(ref input, arrayPtr + offset);
	}
}
