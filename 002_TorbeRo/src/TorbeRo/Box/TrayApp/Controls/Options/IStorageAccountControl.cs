/*
 * Contract for a storage account control; Dock and Padding match Control's own properties, so a
 * WinForms control can implement it directly.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Box.TrayApp.Controls.Options;

[Obfuscation(Exclude = true)]
public interface IStorageAccountControl
{
	DockStyle Dock { get; set; }

	Padding Padding { get; set; }

	event EventHandler<EventArgs> AccountSettingsChanged;

	event EventHandler ProxyLinkClicked;

	void ProxyOptionsChanged();
}
