/*
 * Modal editor that gets and sets one account's settings object, plus a display name and a default
 * flag.
 */
using System.Windows.Forms;
using TorbeRo.Box.Engine;

public interface IBoxAccountEditor
{
	SolleToAccountSettings AccountSettings { get; set; }

	string DisplayName { get; }

	bool IsDefault { get; set; }

	DialogResult ShowDialog(IWin32Window owner);
}
