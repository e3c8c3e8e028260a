/*
 * All three members share offset zero, so only one is meaningful at a time.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct InputUnion
{
	[FieldOffset(0)]
	public KeyboardInput Keyboard;

	[FieldOffset(0)]
	public MouseInput Mouse;

	[FieldOffset(0)]
	public HardwareInput Hardware;
}
