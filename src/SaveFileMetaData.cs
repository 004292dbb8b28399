/*
 * Holds what was read from a save's metadata; the header struct is the fixed prefix that precedes
 * the build version characters.
 */
using System;
using GGECS;
using Unity.Collections;
using UnityEngine;

public struct SaveFileMetaData
{
    public string fileName;
    public bool exists;
    public long ticks;
    public string buildVersion;

    public DateTime GetTime()
    {
        return new DateTime(ticks).ToLocalTime();
    }
}

public struct SaveFileMetaDataHeader
{
	public long ticks;
	public int buildVersionLength;
}
