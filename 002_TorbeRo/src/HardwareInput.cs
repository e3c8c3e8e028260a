/// <summary>
/// Mirrors the Win32 HARDWAREINPUT layout: a message plus its parameter split into halves.
/// </summary>
public struct HardwareInput
{
	public uint Message;

	public ushort ParamLow;

	public ushort ParamHigh;
}
