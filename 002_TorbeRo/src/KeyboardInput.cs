/// <summary>
/// Mirrors the Win32 KEYBDINPUT layout; ExtraInfo is pointer-sized.
/// </summary>
public struct KeyboardInput
{
	public ushort VirtualKey;

	public ushort ScanCode;

	public uint Flags;

	public uint Time;

	public nint ExtraInfo;
}
