/*
 * Contract for an options page hosted on a TabPage, with init, validate, apply and cancel steps.
 */
using System.ComponentModel;
using System.Windows.Forms;

public interface IOptionsPage
{
	bool Apply();

	void Cancel();

	void Init();

	bool IsChanged { get; }

	bool IsValid { get; }

	string ErrorMessage { get; }

	bool IsInit { get; }

	bool IsSaveInBackground { get; }

	TabPage TabPage { get; set; }

	bool IsRestartService { get; }

	/// <summary>
	/// The signature matches BackgroundWorker.DoWork, so initialization can run on a worker thread.
	/// </summary>
	void InitDoWork(object sender, DoWorkEventArgs args);

	void InitCompleted(object sender, RunWorkerCompletedEventArgs args);

	void SetFocusToInvalidControl();
}
