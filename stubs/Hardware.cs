// Stand-in for the Hardware library that the program loads on the device: the .NET version it runs on,
// and the device's Today screen, which here minimizes the program's forms.
namespace Hardware
{
	using System;
	using System.Windows.Forms;

	public class Hardware
	{
		public string NetVersion { get { return Environment.Version.ToString(); } }

		public void ShowTodayScreen()
		{
			foreach (Form form in Application.OpenForms) form.WindowState = FormWindowState.Minimized;
		}
	}
}
