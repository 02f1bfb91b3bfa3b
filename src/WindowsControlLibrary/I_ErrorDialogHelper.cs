using System;
using System.Windows.Forms;

namespace WindowsControlLibrary 
{
	/// <summary>
	/// Jede Datenbankschnittstelle hat einen Fehlerdialog, in dem Verbindungsprobleme
	/// angezeigt werden. Diese Schnittstelle wird dafür benutzt, diesen Dialog zu kapseln.
	/// </summary>
	public interface I_ErrorDialogHelper 
	{
		/// <summary>
		/// Receives the failing SQL statement, possibly null, so the dialog can show it with the
		/// exception.
		/// </summary>
		Form CreateErrorDialog(Exception e, string sqlstatement);
	}
}
