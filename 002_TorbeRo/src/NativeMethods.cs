/*
 * Declares the user32 SendInput and GetMessageExtraInfo imports and the flag values used to build
 * NativeInput arrays.
 */
using System.Runtime.InteropServices;

public static class NativeMethods
{
	public const int InputMouse = 0;

	public const int InputKeyboard = 1;

	public const int InputHardware = 2;

	/// <summary>
	/// The Flag-suffixed constants share their values with MouseMove through MouseRightDown below.
	/// </summary>
	public const uint MouseMoveFlag = 1u;

	public const uint MouseLeftDownFlag = 2u;

	public const uint MouseLeftUpFlag = 4u;

	public const uint MouseRightDownFlag = 8u;

	public const uint KeyExtendedKey = 1u;

	public const uint KeyKeyUp = 2u;

	public const uint MouseMove = 1u;

	public const uint MouseLeftDown = 2u;

	public const uint MouseLeftUp = 4u;

	public const uint MouseRightDown = 8u;

	public const uint MouseRightUp = 16u;

	public const uint MouseMiddleDown = 32u;

	public const uint MouseMiddleUp = 64u;

	public const uint MouseXDown = 128u;

	public const uint MouseXUp = 256u;

	public const uint MouseWheel = 2048u;

	public const uint MouseVirtualDesk = 16384u;

	/// <summary>
	/// Coordinates become 0–65535 across the screen, or across the virtual desktop when
	/// MouseVirtualDesk is also set.
	/// </summary>
	public const uint MouseAbsolute = 32768u;

	/// <summary>
	/// Returns how many inputs were inserted; inputSize must be the marshaled size of one
	/// NativeInput, and on failure Marshal.GetLastWin32Error gives the cause.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SendInput", SetLastError = true)]
	public static extern uint SendInput(uint inputCount, NativeInput[] inputs, int inputSize);

	[DllImport("user32.dll", EntryPoint = "GetMessageExtraInfo")]
	public static extern nint GetMessageExtraInfo();
}
