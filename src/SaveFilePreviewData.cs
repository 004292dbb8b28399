/*
 * Carries a save's preview: weapon names and footer stats. On disk the header's two lengths come
 * first, then both names as 2-byte chars, then the footer byte for byte, so the field order and
 * sizes are part of the file format.
 */
using GGUtil.FileIO;
using Unity.Collections;

public struct SaveFilePreviewData
{
     public bool exists;
     public string primaryWeaponName;
     public string secondaryWeaponName;
     public SaveFilePreviewDataFooter footer;
}

public struct SaveFilePreviewDataFooter
{
     public FixedString128 primaryWeaponCompPath;
     public FixedString128 primaryChamber1CompPath;
     public FixedString128 primaryChamber2CompPath;
     public FixedString128 secondaryWeaponCompPath;
     public FixedString128 secondaryChamber1CompPath;
     public FixedString128 secondaryChamber2CompPath;
     public int furthestDay;
     public int worldFragmentsUnlocked;
     public int worldFragmentsTotal;
     public int bossesDefeated;
     public float framesPlayed;
}

public struct SaveFilePreviewDataHeader
{
     public int primaryWeaponNameLength;
     public int secondaryWeaponNameLength; 
}
