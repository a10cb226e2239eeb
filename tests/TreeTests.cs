/*
 * Checks the tree screen built from the action list. Start writes four actions with Desc, Project,
 * Context and Topic fields; each test opens the tree through _menuact2tree and compares the
 * TreeView, flattened by Tree, with expected text. The full tree nests Context, then Topic, then
 * Project, then Desc, while each _menutreeby menu keeps only one field above Desc and
 * _menutreefull restores the full nesting.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class TreeTests
{
	static Program Start()
	{
		Program.Files("Fields.ini", "Desc;Project;Context;Topic\r\n",
			Program.ActionsDir + "/action1.txt", "Dig;Garden;@home;House\r\nCall Bob;Friends;@phone;People\r\nPaint;Walls;@home;House\r\nWeed;Garden;@home;House\r\n");
		return new Program();
	}

	// The tree's nodes as text: each node's text, then its children in brackets.
	static string Tree(Program p)
	{
		return p.On(() => Nodes(p.Control<System.Windows.Forms.TreeView>("_tree").Nodes));
	}

	static string Nodes(TreeNodeCollection nodes)
	{
		// A node with children becomes its text followed by its children in brackets, joined by
		// commas; a leaf is its text alone, as in "Friends[Call Bob]".
		return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "[" + Nodes(n.Nodes) + "]" : "")));
	}

	const string FullTree = "@home[House[Garden[Dig,Weed],Walls[Paint]]],@phone[People[Friends[Call Bob]]]";

	[Fact]
	public void TreeViewGroupsTheActionsByContextTopicProjectThenDesc()
	{
		using (Program p = Start())
		{
			p.Click("_menuact2tree");
			Assert.Equal("ThinkingRock - TreeView", p.App.shownForm.Text);
			Assert.True(p.On(() => p.App.shownForm.Visible));
			Assert.Equal("Sort by: Context; Topic; Project; Desc", p.On(() => p.Control<Label>("_labeltreeview").Text));
			Assert.Equal(FullTree, Tree(p));
			// Going back to the list and opening the tree again rebuilds the same tree, with no
			// nodes added twice.
			p.Click("_menutr2action");
			p.Click("_menuact2tree");
			Assert.Equal(FullTree, Tree(p));
		}
	}

	[Fact]
	public void TreeByMenusAreEnabledOnlyForTheListsColumns()
	{
		Program.Files("Fields.ini", "Desc;Context\r\n", Program.ActionsDir + "/action1.txt", "Dig;@home\r\nCall Bob;@phone\r\n");
		using (Program p = new Program())
		{
			p.Click("_menuact2tree");
			// With only Desc and Context as fields, only the context menu is enabled, and the tree
			// groups by context alone.
			Assert.Equal(new[] { true, false, false }, p.On(() => new[] { "_menutreebycontext", "_menutreebytopic", "_menutreebyproject" }.Select(m => p.Control<MenuItem>(m).Enabled).ToArray()));
			Assert.Equal("@home[Dig],@phone[Call Bob]", Tree(p));
		}
	}

	[Fact]
	public void TreeByContextProjectOrTopicHasThatFieldThenDesc()
	{
		using (Program p = Start())
		{
			p.Click("_menuact2tree");
			p.Click("_menutreebycontext");
			Assert.Equal("@home[Dig,Paint,Weed],@phone[Call Bob]", Tree(p));
			Assert.Equal("Sort by: Context; Desc", p.On(() => p.Control<Label>("_labeltreeview").Text));
			p.Click("_menutreebyproject");
			// The project tree has no context level, and its groups come out as Friends, Garden,
			// Walls although the file lists Garden first.
			Assert.Equal("Friends[Call Bob],Garden[Dig,Weed],Walls[Paint]", Tree(p));
			p.Click("_menutreebytopic");
			Assert.Equal("House[Dig,Paint,Weed],People[Call Bob]", Tree(p));
			p.Click("_menutreefull");
			Assert.Equal(FullTree, Tree(p));
		}
	}

	[Fact]
	public void TreeByContextKeepsValuesThatDifferOnlyInCaseApart()
	{
		Program.Files("Fields.ini", "Desc;Context\r\n", Program.ActionsDir + "/action1.txt", "Call Ann;@home\r\nDig;@Home\r\nWeed;@home\r\n");
		using (Program p = new Program())
		{
			p.Click("_menuact2tree");
			p.Click("_menutreebycontext");
			// "@home" and "@Home" stay separate nodes, and Weed joins Call Ann under @home though
			// Dig comes between them.
			Assert.Equal("@home[Call Ann,Weed],@Home[Dig]", Tree(p));
		}
	}

	[Fact]
	public void CollapseAllAndExpandAll()
	{
		using (Program p = Start())
		{
			p.Click("_menuact2tree");
			p.Click("_menutreeexpand");
			// Expand all opens the second level too; after collapse no top node is expanded.
			Assert.True(p.On(() => p.Control<System.Windows.Forms.TreeView>("_tree").Nodes[0].Nodes[0].IsExpanded));
			p.Click("_menutreecollapse");
			Assert.False(p.On(() => p.Control<System.Windows.Forms.TreeView>("_tree").Nodes.Cast<TreeNode>().Any(n => n.IsExpanded)));
		}
	}

	[Fact]
	public void ListViewGoesBackToTheActions()
	{
		using (Program p = Start())
		{
			// The delete is declined, so the list is unchanged when the tree opens and when the
			// list comes back.
			p.Click("_buttondelna", "No");
			p.Click("_menuact2tree");
			Assert.True(p.On(() => p.App.shownForm.Visible));
			p.Click("_menutr2action");
			Assert.Equal("Thinking Rock PPC", p.App.shownForm.Text);
		}
	}
}
