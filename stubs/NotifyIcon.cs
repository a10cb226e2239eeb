// Stand-in for the NotifyIcon library that the program loads on the device: the program's icon in the tray,
// over the Windows Forms NotifyIcon.
namespace NotifyIconNS
{
	using System;
	using System.Drawing;

	public class NotifyIcon
	{
		private System.Windows.Forms.NotifyIcon icon = new System.Windows.Forms.NotifyIcon();

		public event EventHandler Click;

		public bool Version580andAbove;

		public NotifyIcon()
		{
			icon.Icon = SystemIcons.Application;
			icon.Click += delegate(object sender, EventArgs e) { if (Click != null) Click(this, e); };
		}

		public void Add()
		{
			icon.Visible = true;
		}

		public void Remove()
		{
			icon.Visible = false;
		}
	}
}
