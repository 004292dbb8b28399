/*
 * Flags for components and fields; Preserve makes the reset utilities skip whatever carries it.
 */
using System;


[Flags]
public enum UserCompReflectionFlag : uint
{
    None = 0,
    Preserve = 1 << 0,
}
