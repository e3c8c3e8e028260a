/*
 * Ignores mouse-wheel input while the drop-down list is closed.
 */
using System.Windows.Forms;

public class WheelSafeComboBox : DropDownComboBox
{
	protected override void OnMouseWheel(MouseEventArgs e)
	{
		// Only args carrying a Handled flag are swallowed; others, or an open list, reach the
		// base.
		if (!DroppedDown && e is HandledMouseEventArgs)
		{
			((HandledMouseEventArgs)e).Handled = true;
			return;
		}
		base.OnMouseWheel(e);
	}
}
