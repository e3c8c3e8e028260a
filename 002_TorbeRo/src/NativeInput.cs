/// <summary>
/// Mirrors Win32 INPUT: Type, one of NativeMethods' Input constants, selects which union member
/// applies.
/// </summary>
public struct NativeInput
{
	public int Type;

	public InputUnion Data;
}
