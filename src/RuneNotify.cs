using System.Runtime.InteropServices;

/// <summary>
/// A class rather than a struct, because DeathWidget reads it with <c>as</c>.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class RuneNotify
{
    public byte runeId;
    public byte state;
}
