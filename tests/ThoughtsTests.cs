/*
 * Drives the thoughts screen. Start writes a two-field action list and, unless told not to, a
 * thoughts file of tab-separated thought and topic lines, then opens the screen through the
 * _menutv menu. Tests select cells of _table2, fill the thought panel's text boxes and click its
 * buttons, then compare the table's rows, joined by '|', and the saved file, stripped of '\r',
 * with expected text. Each dialog a click raises is answered by the button names passed to Click,
 * in order; a dialog without an answer makes the click throw.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
using Xunit;

public class ThoughtsTests
{
	/// <summary>
	/// The rows the thoughts file gives, in file order, as thought|topic.
	/// </summary>
	static readonly string[] Thoughts = { "Fix roof|House", "Buy a boat|Leisure" };

	static Program Start(bool withThoughtsFile = true)
	{
		Program.Files("Fields.ini", "Desc;Topic\r\n", Program.ActionsDir + "/action1.txt", "Dig;Garden\r\nPaint;House\r\n");
		if (withThoughtsFile) File.WriteAllText(Program.InDir(Program.ThoughtsFile), "Fix roof\tHouse\r\nBuy a boat\tLeisure\r\n");
		Program p = new Program();
		p.Click("_menutv");
		return p;
	}

	static void Select(Program p, int column, int row)
	{
		// DataGridCell takes row before column, so the helper's arguments are swapped on the way
		// in.
		p.On(() => p.Table("_table2").CurrentCell = new DataGridCell(row, column));
	}

	static void Write(Program p, string thought, string topic)
	{
		// Both boxes are set in one call on the UI thread.
		p.On(() => { p.Control<TextBox>("_tbxthought").Text = thought; p.Control<TextBox>("_tbxtopic").Text = topic; });
	}

	static string Saved(string file = Program.ThoughtsFile)
	{
		// Dropping '\r' lets expectations use "\n" whatever line ends the program writes.
		return Program.Read(file).Replace("\r", "");
	}

	[Fact]
	public void ThoughtsOffersToSaveTheActionsThenOpensTheThoughtsFile()
	{
		Program.Files("Fields.ini", "Desc;Topic\r\n", Program.ActionsDir + "/action1.txt", "Dig;Garden\r\nPaint;House\r\n",
			Program.ThoughtsFile, "Fix roof\tHouse\r\nBuy a boat\tLeisure\r\n");
		using (Program p = new Program())
		{
			// Deleting the selected action changes the action list, so the next click asks to save
			// it; Yes writes action1.txt without the Dig row.
			p.Click("_buttondelna", "Yes");
			Assert.Contains("Your action list has changed", p.Click("_menutv", "Yes"));
			Assert.Equal("Paint;House\n", Program.Read(Program.ActionsDir + "/action1.txt").Replace("\r", ""));
			Assert.Equal("TRPPC-Thoughts", p.App.shownForm.Text);
			Assert.True(p.On(() => p.App.shownForm.Visible));
			Assert.Equal(Thoughts, p.Rows("_table2"));
		}
	}

	[Fact]
	public void NewListsTheTopicsAndSubmitAddsAndSavesTheThought()
	{
		using (Program p = Start())
		{
			p.Click("_buttonnew");
			Assert.True(p.On(() => p.Control<Panel>("_panelthought").Visible));
			Assert.Equal("Insert a new thought", p.On(() => p.Control<Label>("_labelth").Text));
			// Topics come from both lists, once each and sorted: Garden and House from the
			// actions, House and Leisure from the thoughts, so House appears once.
			Assert.Equal(new[] { "Garden", "House", "Leisure" }, p.On(() => p.Control<CEnhancedCombo>("_cmbxtopic").Items.Cast<string>().ToArray()));
			// Index 2 is Leisure; choosing it copies the topic into _tbxtopic.
			p.On(() => p.Control<CEnhancedCombo>("_cmbxtopic").SelectedIndex = 2);
			Assert.Equal("Leisure", p.On(() => p.Control<TextBox>("_tbxtopic").Text));
			p.On(() => p.Control<TextBox>("_tbxthought").Text = "Sail \"far\"");
			p.Click("_buttonthoughtsubmit");
			Assert.False(p.On(() => p.Control<Panel>("_panelthought").Visible));
			Assert.Equal(Thoughts.Concat(new[] { "Sail \"far\"|Leisure" }), p.Rows("_table2"));
			// The thought with quotes is written quoted with its inner quotes doubled: Sail "far"
			// becomes "Sail ""far""", while plain values stay bare.
			Assert.Equal("Fix roof\tHouse\nBuy a boat\tLeisure\n\"Sail \"\"far\"\"\"\tLeisure\n", Saved());
		}
	}

	[Fact]
	public void SubmitWithoutAThoughtsFileAsksWhereToSave()
	{
		using (Program p = Start(false))
		{
			Assert.Empty(p.Rows("_table2"));
			p.Click("_buttonnew");
			Write(p, "Call Ann", "People");
			// The save dialog's name is set before the click so its Save button takes mine.txt;
			// the submit first shows a message answered OK, then the save dialog.
			p.Control<SaveFileDialog>("_savedialog1").FileName = Program.InDir("mine.txt");
			Assert.Contains("Please select a file name", p.Click("_buttonthoughtsubmit", "OK", "Save"));
			Assert.Equal("Call Ann\tPeople\n", Saved("mine.txt"));
			Assert.Equal(1, p.On(() => p.Table("_table2").VisibleRowCount));
		}
	}

	[Fact]
	public void CancelClosesTheThoughtPanel()
	{
		using (Program p = Start())
		{
			p.Click("_buttonnew");
			p.Click("_buttonthoughtcancel");
			Assert.False(p.On(() => p.Control<Panel>("_panelthought").Visible));
			Assert.Equal(Thoughts, p.Rows("_table2"));
		}
	}

	[Fact]
	public void EditReplacesTheSelectedThoughtOfASortedList()
	{
		using (Program p = Start())
		{
			p.Click("_menusortthth");
			// Sorted by thought, row 1 is Fix roof, since Buy a boat sorts first; the replaced row
			// keeps its place and the file is saved in the sorted order.
			Select(p, 0, 1);
			p.Click("_buttonedit");
			Assert.Equal("Edit a thought", p.On(() => p.Control<Label>("_labelth").Text));
			Assert.Equal("Fix roof", p.On(() => p.Control<TextBox>("_tbxthought").Text));
			Assert.Equal("House", p.On(() => p.Control<TextBox>("_tbxtopic").Text));
			Write(p, "A new roof", "House");
			p.Click("_buttonthoughtsubmit");
			Assert.Equal(new[] { "A new roof|House", "Buy a boat|Leisure" }, p.Rows("_table2"));
			Assert.Equal("Buy a boat\tLeisure\nA new roof\tHouse\n", Saved());
		}
	}

	[Fact]
	public void NewAfterACancelledEditAddsWithoutReplacing()
	{
		using (Program p = Start())
		{
			// The cancelled edit must not leave the panel replacing row 0: the later New adds a
			// third row and keeps Fix roof.
			Select(p, 0, 0);
			p.Click("_buttonedit");
			p.Click("_buttonthoughtcancel");
			p.Click("_buttonnew");
			Write(p, "Call Ann", "People");
			p.Click("_buttonthoughtsubmit");
			Assert.Equal(Thoughts.Concat(new[] { "Call Ann|People" }), p.Rows("_table2"));
		}
	}

	[Fact]
	public void DeleteRemovesTheSelectedThoughtAndOffersToSaveWhenLeaving()
	{
		using (Program p = Start())
		{
			Select(p, 0, 1);
			// No keeps the row; the Yes dialog's text names the thought being deleted.
			p.Click("_buttondelete", "No");
			Assert.Equal(Thoughts, p.Rows("_table2"));
			Assert.Contains("Buy a boat", p.Click("_buttondelete", "Yes"));
			Assert.Equal(new[] { "Fix roof|House" }, p.Rows("_table2"));
			// Leaving with the deletion unsaved asks to save; Yes writes the file and returns to
			// the main form.
			Assert.Contains("Your thought list has changed", p.Click("_menucancel", "Yes"));
			Assert.Equal("Fix roof\tHouse\n", Saved());
			Assert.Equal("Thinking Rock PPC", p.App.shownForm.Text);
		}
	}

	[Fact]
	public void SelectingACellPreviewsItsText()
	{
		using (Program p = Start())
		{
			// Column 1 of row 1 is the topic Leisure, so the preview shows the cell, not the whole
			// row.
			Select(p, 1, 1);
			Assert.Equal("Leisure", p.On(() => p.Control<Label>("_previewth").Text));
		}
	}

	[Fact]
	public void OpenSaveSaveAsAndClose()
	{
		using (Program p = Start())
		{
			File.WriteAllText(Program.InDir("other.txt"), "Learn piano\tMusic\r\n");
			p.Control<OpenFileDialog>("_opendialog1").FileName = Program.InDir("other.txt");
			// The open dialog already names other.txt, so Open loads it in place of the thoughts
			// file.
			p.Click("_menuloadth", "Open");
			Assert.Equal(new[] { "Learn piano|Music" }, p.Rows("_table2"));
			p.Click("_buttondelete", "Yes");
			// Save writes to the opened file without a dialog; with its only row deleted the file
			// becomes empty.
			p.Click("_menusaveth");
			Assert.Equal("", Saved("other.txt"));
			p.Click("_buttonnew");
			Write(p, "Sing", "Music");
			// The submit raises no dialog, as it has no answers; only Save As then uses this name,
			// writing copy.txt.
			p.Control<SaveFileDialog>("_savedialog1").FileName = Program.InDir("copy.txt");
			p.Click("_buttonthoughtsubmit");
			p.Click("_menusaveasth", "Save");
			Assert.Equal("Sing\tMusic\n", Saved("copy.txt"));
			p.Click("_buttondelete", "Yes");
			// No discards the deletion, so the table empties on close while copy.txt keeps the
			// row.
			Assert.Contains("Your thought list has changed", p.Click("_menucloseth", "No"));
			Assert.Empty(p.Rows("_table2"));
			Assert.Equal("Sing\tMusic\n", Saved("copy.txt"));
		}
	}

	[Fact]
	public void SortByThoughtOrByTopic()
	{
		using (Program p = Start())
		{
			p.Click("_menusortthth");
			Assert.Equal(new[] { "Buy a boat|Leisure", "Fix roof|House" }, p.Rows("_table2"));
			// Sorting by topic puts House before Leisure, which is also the file's order.
			p.Click("_menusortthto");
			Assert.Equal(Thoughts, p.Rows("_table2"));
		}
	}
}
