// Stand-in for the TreeView library (TreeView.TreeView, TreeView.Node) that the program loads on the device:
// a Windows Forms TreeView placed in its parent, with the members the program calls.
namespace TreeView
{
	using System.Windows.Forms;

	public class TreeView : System.Windows.Forms.TreeView
	{
		public TreeView(Control parent, int left, int top, int width, int height)
		{
			SetBounds(left, top, width, height);
			parent.Controls.Add(this);
		}

		public int Color { get { return BackColor.ToArgb(); } set { BackColor = System.Drawing.Color.FromArgb(value); } }

		public int FontColor { get { return ForeColor.ToArgb(); } set { ForeColor = System.Drawing.Color.FromArgb(value); } }

		public int Count { get { return Nodes.Count; } }

		public TreeNode GetNode(int index)
		{
			return Nodes[index];
		}

		public TreeNode AddNewNode(string text)
		{
			return Nodes.Add(text);
		}

		public void RemoveAllNodes()
		{
			Nodes.Clear();
		}
	}

	// Stands for the tree node set in Value.
	public class Node
	{
		public TreeNode Value;

		public string Text { get { return Value.Text; } }

		public int Count { get { return Value.Nodes.Count; } }

		public TreeNode GetNode(int index)
		{
			return Value.Nodes[index];
		}

		public TreeNode AddNewNode(string text)
		{
			return Value.Nodes.Add(text);
		}
	}
}
