// Stand-in for the FormLib library that the program loads on the device: the form's Resize event,
// its minimize box and the alignment of a label's text.
namespace FormLib
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class FormLib
	{
		private Form form;

		public event EventHandler Resize;

		public FormLib(Form form, object program)
		{
			this.form = form;
			form.Resize += delegate(object sender, EventArgs e) { if (Resize != null) Resize(this, e); };
		}

		public bool MinimizeBox { get { return form.MinimizeBox; } set { form.MinimizeBox = value; } }

		public int alCenter { get { return (int)HorizontalAlignment.Center; } }

		public void TextAlignment(Control control, int alignment)
		{
			((Label)control).TextAlign = new ContentAlignment[] { ContentAlignment.TopLeft, ContentAlignment.TopRight, ContentAlignment.TopCenter }[alignment];
		}
	}
}
