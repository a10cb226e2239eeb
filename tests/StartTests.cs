/*
 * Checks what the program shows at start for three layouts of its folder written by Program.Files:
 * a Fields.ini with two action files, no files at all, and an action file whose lines hold more
 * values than Fields.ini names fields. Each test starts the program through Program, whose Dispose
 * then closes any dialog and the program.
 */
using System.Linq;
using Dbasic.EnhancedControls;
using Xunit;

public class StartTests
{
	[Fact]
	public void ShowsTheLastActionFileUnderTheFieldsOfFieldsIni()
	{
		Program.Files("Fields.ini", "Desc;Context;Project\r\n",
			Program.ActionsDir + "/action1.txt", "old;@home;P0\r\n",
			Program.ActionsDir + "/action2.txt", "Call Bob;@phone;P1\r\nBuy milk;@shop;P2\r\n");
		using (Program p = new Program())
		{
			Assert.Equal(new[] { "Desc", "Context", "Project" }, p.Columns("_table1"));
			// Only action2.txt's rows appear; the "old" row of action1.txt is not loaded.
			Assert.Equal(new[] { "Call Bob|@phone|P1", "Buy milk|@shop|P2" }, p.Rows("_table1"));
			Assert.True(p.On(() => p.Table("_table1").Visible));
			Assert.Equal("Thinking Rock PPC", p.App.mainForm.Text);
			Assert.Equal(new[] { "[Tree view]", "[Thoughts]", "File", "Tools" }, p.On(() => p.App.mainForm.Menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().Select(m => m.Text).ToArray()));
		}
	}

	[Fact]
	public void WithoutFilesOpensSetup()
	{
		Program.Files();
		using (Program p = new Program())
		{
			Assert.True(p.On(() => p.Control<CEnhancedPanel>("_panel1").Visible));
			Assert.False(p.On(() => p.Table("_table1").Visible));
		}
	}

	[Fact]
	public void AnActionFileWithMoreValuesThanFieldsIsNotCompatible()
	{
		Program.Files("Fields.ini", "Desc;Context\r\n", Program.ActionsDir + "/action1.txt", "Call Bob;@phone;P1\r\n");
		using (Program p = new Program())
		{
			// The message box comes before the main form shows, so the constructor returns on the
			// dialog; the form only becomes visible after OK, hence the wait.
			Assert.Contains("not compatible", p.Answer("OK"));
			Program.Until(() => p.App.mainForm != null && p.App.mainForm.Visible);
			Assert.True(p.On(() => p.Control<CEnhancedPanel>("_panel1").Visible));
		}
	}
}
