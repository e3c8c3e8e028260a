/// <summary>
/// Mirrors the Win32 MOUSEINPUT layout; Flags takes NativeMethods' mouse constants.
/// </summary>
public struct MouseInput
{
	public int DeltaX;

	public int DeltaY;

	public uint MouseData;

	public uint Flags;

	public uint Time;

	public nint ExtraInfo;
}
