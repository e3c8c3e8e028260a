/*
 * Account page contract with a title, description and enabled flag, shown as a modal dialog.
 */
using System.Windows.Forms;

public interface IAccountPage
{
	string Description { get; }

	string Title { get; }

	bool IsEnabled { get; set; }

	DialogResult ShowDialog(IWin32Window owner);
}
