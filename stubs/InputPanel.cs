// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the device's soft keyboard: it only holds whether it is enabled.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public bool Enabled { get; set; }
	}
}
