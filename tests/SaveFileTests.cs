/*
 * Round-trips save-file metadata through UnsafeSaveUtil. Write sizes a buffer with
 * MetaDataBytesSize and fills it with SetMetaDataForFile from the fixed Preview data. Load puts
 * those bytes in a temporary file so LoadMetaDataFromFile can read them back. The tests check
 * offsets in the byte layout, read-back values, missing files and versions without a preview,
 * GetMetaDataOffset results, FormatException on bad lengths, and struct copies at an offset in a
 * NativeArray.
 */
using System;
using System.IO;
using GGUtil.FileIO;
using Unity.Collections;
using Xunit;

public class SaveFileTests
{
	// Header 16, preview header 8 and footer 6 * 128 + 5 * 4 bytes.
	private const int FIXED_BYTES = 16 + 8 + 788;

	private static SaveFilePreviewData Preview()
	{
		var preview = new SaveFilePreviewData { primaryWeaponName = "Axe", secondaryWeaponName = "Bow" };
		preview.footer.primaryWeaponCompPath = new FixedString128("weapons/axe");
		preview.footer.furthestDay = 12;
		preview.footer.framesPlayed = 3600.5f;
		return preview;
	}

	private static byte[] Write(string version)
	{
		var bytes = new byte[UnsafeSaveUtil.MetaDataBytesSize(version, Preview())];
		UnsafeSaveUtil.SetMetaDataForFile(bytes, version, Preview());
		return bytes;
	}

	private static void Load(byte[] bytes, out SaveFileMetaData metaData, out SaveFilePreviewData previewData)
	{
		// The finally deletes the file even when loading throws, as the bad-name case in
		// BadLengthsThrowFormatException does.
		var path = Path.GetTempFileName();
		File.WriteAllBytes(path, bytes);
		try
		{
			UnsafeSaveUtil.LoadMetaDataFromFile(new FileIOHandle { path = path }, out metaData, out previewData);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void MetaDataIsWrittenInItsLayout()
	{
		var before = DateTime.UtcNow.Ticks;
		var bytes = Write("1.0.0-a");

		// "1.0.0-a" is 7 UTF-16 chars, so 14 bytes, and "Axe" plus "Bow" add 6 bytes each, giving
		// 812 + 26 = 838.
		Assert.Equal(FIXED_BYTES + 14 + 12, bytes.Length);
		// UTC ticks sit at byte 0, the version char count at 8 and the UTF-16 version from 16. The
		// first preview header field follows at 16 + 14 = 30 and holds 3, the length of "Axe".
		Assert.InRange(BitConverter.ToInt64(bytes, 0), before, DateTime.UtcNow.Ticks);
		Assert.Equal(7, BitConverter.ToInt32(bytes, 8));
		Assert.Equal("1.0.0-a", System.Text.Encoding.Unicode.GetString(bytes, 16, 14));
		Assert.Equal(3, BitConverter.ToInt32(bytes, 30));
	}

	[Fact]
	public void MetaDataAndPreviewAreReadBack()
	{
		var before = DateTime.UtcNow;
		Load(Write("1.0.0-a"), out var metaData, out var previewData);

		Assert.True(metaData.exists);
		Assert.Equal("1.0.0-a", metaData.buildVersion);
		// Ticks stored in UTC come back as local time, so the bounds are converted to local as
		// well.
		Assert.Equal(DateTimeKind.Local, metaData.GetTime().Kind);
		Assert.InRange(metaData.GetTime(), before.ToLocalTime(), DateTime.Now);
		Assert.True(previewData.exists);
		Assert.Equal("Axe", previewData.primaryWeaponName);
		Assert.Equal("Bow", previewData.secondaryWeaponName);
		Assert.Equal("weapons/axe", previewData.footer.primaryWeaponCompPath.ToString());
		Assert.Equal(12, previewData.footer.furthestDay);
		Assert.Equal(3600.5f, previewData.footer.framesPlayed);
	}

	[Fact]
	public void MissingFileOrOldVersionHasNoPreview()
	{
		var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		UnsafeSaveUtil.LoadMetaDataFromFile(new FileIOHandle { path = path }, out var missing, out var missingPreview);
		Assert.False(missing.exists);
		Assert.Equal(path, missing.fileName);
		Assert.False(missingPreview.exists);

		foreach (var version in new[] { "0.0.0-x", "1.0.0" })
		{
			Load(Write(version), out var metaData, out var previewData);
			Assert.Equal(version, metaData.buildVersion);
			Assert.False(previewData.exists);
			Assert.Null(previewData.primaryWeaponName);
			// Without a preview, the offset ends right after the version, for example 16 + 5 * 2 =
			// 26 for "1.0.0".
			Assert.Equal(16 + version.Length * 2, UnsafeSaveUtil.GetMetaDataOffset(Write(version)));
		}
	}

	[Fact]
	public void MetaDataOffsetIsWhereTheBodyStarts()
	{
		var bytes = Write("0.0.1-x");

		// With a preview, the body starts after the footer, at the full metadata size.
		Assert.Equal(UnsafeSaveUtil.MetaDataBytesSize("0.0.1-x", Preview()), UnsafeSaveUtil.GetMetaDataOffset(bytes));
	}

	[Fact]
	public void BadLengthsThrowFormatException()
	{
		var bytes = Write("0.0.1-x");
		// "1.0.0" has no preview, so only the length check stops a read past the end.
		var badVersion = Write("1.0.0").AsSpan(0, 16 + 10).ToArray();
		// This claims 6 chars, which is 12 bytes, but only 10 bytes follow the header.
		BitConverter.GetBytes(6).CopyTo(badVersion, 8);
		var badName = (byte[])bytes.Clone();
		BitConverter.GetBytes(-1).CopyTo(badName, 16 + 14);
		var shortPreview = bytes.AsSpan(0, bytes.Length - 1).ToArray();

		// Four bytes cannot hold the 16-byte header.
		Assert.Throws<FormatException>(() => UnsafeSaveUtil.GetMetaDataOffset(new byte[4]));
		Assert.Throws<FormatException>(() => UnsafeSaveUtil.GetMetaDataOffset(badVersion));
		Assert.Throws<FormatException>(() => UnsafeSaveUtil.GetMetaDataOffset(badName));
		Assert.Throws<FormatException>(() => UnsafeSaveUtil.GetMetaDataOffset(shortPreview));
		Assert.Throws<FormatException>(() => Load(badName, out _, out _));
	}

	[Fact]
	public void StructureIsCopiedAtAnOffset()
	{
		var array = new NativeArray<byte>(32, Allocator.Persistent, NativeArrayOptions.ClearMemory);
		var header = new SaveFilePreviewDataHeader { primaryWeaponNameLength = 5, secondaryWeaponNameLength = 9 };

		// Offset 3 is not aligned. array[3] being 5 shows the first header field starts exactly
		// there.
		UnsafeSaveUtil.CopyStructureToByteArray(ref header, array, 3);
		UnsafeSaveUtil.CopyByteArrayToStructure(array, 3, out SaveFilePreviewDataHeader copy);

		Assert.Equal(5, array[3]);
		Assert.Equal(9, copy.secondaryWeaponNameLength);
		Assert.Equal(5, copy.primaryWeaponNameLength);
		array.Dispose();
	}
}
