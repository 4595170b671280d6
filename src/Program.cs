/*
 * Starts the WinForms application. It takes the base directory from the first command-line
 * argument, using "." when there is none, hands it to Utils and then runs MainForm.
 */
using System;
using System.Windows.Forms;

namespace ElroRel {
	static class Program {
		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			string basePath = ".";
			if (args.Length > 0) {
				basePath = args[0];
			} 
			// The base directory is set before MainForm is constructed.
			Utils.SetBaseDir(basePath);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
		}
	}
}
