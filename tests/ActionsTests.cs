/*
 * Drives the action list program end to end through the Program helper. Start writes a Fields.ini
 * that names the columns and an action file the program loads, then starts the program. A test
 * clicks controls by name, giving after the name the answers for the dialogs that click raises,
 * and finds the dialogs' text in what Click returns. Control state is set and read inside p.On,
 * and p.Rows gives each table row as its cells joined by '|', where the files join them by ';'.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
using Xunit;

public class ActionsTests
{
	/// <summary>
	/// The action file the program opens at start; AllRows is its three lines as p.Rows gives them,
	/// in file order, so a test can compare against the untouched list.
	/// </summary>
	const string Action1 = Program.ActionsDir + "/action1.txt";
	static readonly string[] AllRows = { "Call Bob|@phone|Garden", "Buy milk|@shop|Home", "Mow lawn|@home|Garden" };

	static Program Start()
	{
		// Three fields and three actions, so each test starts with a 3 by 3 list whose Project
		// column holds Garden twice and Home once, which the filter and sort tests count on.
		Program.Files("Fields.ini", "Desc;Context;Project\r\n",
			Action1, "Call Bob;@phone;Garden\r\nBuy milk;@shop;Home\r\nMow lawn;@home;Garden\r\n");
		return new Program();
	}

	// Chooses the fields of _globals' list (by index) in the setup combos, the rest left empty.
	static void Choose(Program p, params int[] fields)
	{
		p.On(() =>
		{
			// Sets the seven combos _cbxfield1 to _cbxfield7, where index 0 is the empty choice.
			// Choose(p, 1, 0, 8) picks Desc, nothing and the field at index 8, and the setup tests
			// expect the columns Desc and Topic from that, so an empty combo gives no column.
			for (int i = 0; i < 7; i++) p.Control<CEnhancedCombo>("_cbxfield" + (i + 1)).SelectedIndex = i < fields.Length ? fields[i] : 0;
		});
	}

	static void Select(Program p, string table, int column, int row)
	{
		// Select takes the column before the row, while DataGridCell takes the row first, so
		// Select(p, "_table1", 2, 1) is the Project cell of the second row, Home. Setting
		// CurrentCell raises CurrentCellChanged, which runs the table's _selectionchanged sub with
		// the column name and row.
		p.On(() => p.Table(table).CurrentCell = new DataGridCell(row, column));
	}

	static bool Visible(Program p, string name)
	{
		return p.On(() => p.Control<Control>(name).Visible);
	}

	[Fact]
	public void SetupListsTheThirteenFieldsEachTimeItOpens()
	{
		using (Program p = Start())
		{
			// Opening setup twice checks that the combos are filled afresh each time: after the
			// second opening there are still 13 items with the empty choice first, not the list
			// twice over.
			p.Click("_setup");
			p.Click("_setup");
			Assert.True(Visible(p, "_panel1"));
			string[] items = p.On(() => p.Control<CEnhancedCombo>("_cbxfield7").Items.Cast<string>().ToArray());
			Assert.Equal(13, items.Length);
			Assert.Equal(new[] { "", "Desc", "Notes" }, items.Take(3));
		}
	}

	[Fact]
	public void SetupOkMakesTheChosenFieldsTheColumns()
	{
		using (Program p = Start())
		{
			p.Click("_setup");
			// The default box stays unchecked, so OK changes the table's columns but leaves
			// Fields.ini as it was. VisibleColumnCount of 2 checks that no style of a removed
			// column is left in the grid.
			Choose(p, 1, 0, 8);
			p.Click("_buttonok");
			Assert.Equal(new[] { "Desc", "Topic" }, p.Columns("_table1"));
			Assert.Equal(2, p.On(() => p.Table("_table1").VisibleColumnCount));
			Assert.True(Visible(p, "_table1"));
			Assert.False(Visible(p, "_panel1"));
			Assert.Equal("Desc;Context;Project\r\n", Program.Read("Fields.ini"));
		}
	}

	[Fact]
	public void SetupSavedAsDefaultWritesFieldsIniAndOpensTheImport()
	{
		using (Program p = Start())
		{
			// A filter on Project, a sort and a current cell are set up first, so changing the
			// fields must drop columns that the view's filter and sort and the grid's edit box
			// still refer to.
			Filter(p, 2, "arde", false);
			p.Click("_btnsort");
			p.Click("_buttonsort");
			Select(p, "_table1", 0, 0);
			p.Click("_setup");
			Choose(p, 1, 8);
			p.On(() => p.Control<CEnhancedCheckBox>("_checkdefault").Checked = true);
			File.WriteAllText(Program.InDir("topics.txt"), "Read book;Leisure\r\nPay bills;Home\r\n");
			p.Control<OpenFileDialog>("_opendialog1").FileName = Program.InDir("topics.txt");
			// With the default box checked, OK saves the fields and opens the import. "Open"
			// answers the file dialog, whose FileName was set beforehand to topics.txt, and "OK"
			// answers the count message.
			Assert.Contains("2 Actions imported", p.Click("_buttonok", "Open", "OK"));
			Assert.Equal("Desc;Topic", Program.Read("Fields.ini").Trim());
			Assert.Equal(new[] { "Desc", "Topic" }, p.Columns("_table1"));
			Assert.Equal(new[] { "Read book|Leisure", "Pay bills|Home" }, p.Rows("_table1"));
			// The second column's style width must match the laid-out cell, which shows the new
			// column took its style.
			Assert.Equal(p.On(() => p.Table("_table1").TableStyles[0].GridColumnStyles[1].Width), p.On(() => p.Table("_table1").GetCellBounds(0, 1).Width));
			// No visible control inside the grid may still show Call Bob, the text of the cell
			// that was selected before the setup.
			Assert.DoesNotContain("Call Bob", p.On(() => p.Table("_table1").Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text).ToArray()));
		}
	}

	[Fact]
	public void SetupWithTwoCombosOnOneFieldWarnsAndChangesNothing()
	{
		using (Program p = Start())
		{
			p.Click("_setup");
			// Index 1 twice, Desc in the first and third combos, is the duplicate that gives the
			// warning. The panel stays open, and cancel leaves the three columns and rows as they
			// were.
			Choose(p, 1, 9, 1);
			Assert.Contains("Redundant fields found", p.Click("_buttonok", "OK"));
			Assert.True(Visible(p, "_panel1"));
			p.Click("_buttonsetupcancel");
			Assert.Equal(new[] { "Desc", "Context", "Project" }, p.Columns("_table1"));
			Assert.Equal(AllRows, p.Rows("_table1"));
			Assert.True(Visible(p, "_table1"));
			Assert.False(Visible(p, "_panel1"));
		}
	}

	[Fact]
	public void LoadUsingDefaultSetupTakesFieldsIniAndOpensTheImport()
	{
		using (Program p = Start())
		{
			// Fields.ini is rewritten after the program has started, so the columns Desc and Topic
			// can only come from reading it when the load-default box is clicked. The sub is run
			// by name with Run rather than by a click.
			File.WriteAllText(Program.InDir("Fields.ini"), "Desc;Topic\r\n");
			File.WriteAllText(Program.InDir("topics.txt"), "Read book;Leisure\r\n");
			p.Click("_setup");
			p.Control<OpenFileDialog>("_opendialog1").FileName = Program.InDir("topics.txt");
			p.Run("_checkloaddefault_click", "Open", "OK");
			Assert.Equal(new[] { "Desc", "Topic" }, p.Columns("_table1"));
			Assert.Equal(new[] { "Read book|Leisure" }, p.Rows("_table1"));
		}
	}

	[Fact]
	public void ImportFillsTheListWithTheChosenFile()
	{
		using (Program p = Start())
		{
			// The second line's first value is quoted and holds the ';' separator, so the import
			// must keep "Pay bills; all" as one cell, without the quotes.
			File.WriteAllText(Program.InDir("other.txt"), "Read book;@home;Leisure\r\n\"Pay bills; all\";@desk;Home\r\n");
			p.Control<OpenFileDialog>("_opendialog1").FileName = Program.InDir("other.txt");
			Assert.Contains("2 Actions imported", p.Click("_csv", "Open", "OK"));
			Assert.Equal(new[] { "Read book|@home|Leisure", "Pay bills; all|@desk|Home" }, p.Rows("_table1"));
		}
	}

	[Fact]
	public void SelectingACellPreviewsItsText()
	{
		using (Program p = Start())
		{
			Select(p, "_table1", 2, 1);
			Assert.Equal("Home", p.On(() => p.Control<Label>("_preview").Text));
		}
	}

	// Opens the filter panel, as the Filter button does, and filters on the field of that index.
	static void Filter(Program p, int field, string text, bool exact)
	{
		p.Click("_btnfilter");
		p.On(() =>
		{
			p.Control<CEnhancedCombo>("_cmbxfilter").SelectedIndex = field;
			p.Control<TextBox>("_txtfilter").Text = text;
			// When _chklike is checked, the field must equal the text; when unchecked, it only has
			// to contain it. The test below shows this: arde matches Garden only with the box
			// unchecked.
			p.Control<CheckBox>("_chklike").Checked = exact;
		});
		p.Click("_buttonfilter");
	}

	[Fact]
	public void FilterKeepsTheRowsWhoseFieldContainsOrEqualsTheText()
	{
		using (Program p = Start())
		{
			p.Click("_btnfilter");
			Assert.True(Visible(p, "_panelfilter"));
			Assert.Equal(new[] { "Desc", "Context", "Project" }, p.On(() => p.Control<CEnhancedCombo>("_cmbxfilter").Items.Cast<string>().ToArray()));
			Filter(p, 2, "arde", false);
			Assert.Equal(new[] { "Call Bob|@phone|Garden", "Mow lawn|@home|Garden" }, p.Rows("_table1"));
			Assert.False(Visible(p, "_panelfilter"));
			Filter(p, 2, "arde", true);
			Assert.Empty(p.Rows("_table1"));
			p.On(() => { p.Control<Button>("_btnfilter").Focus(); p.Table("_table1").Focus(); }); // a tap on the empty list, as after one on a button
			Filter(p, 2, "Home", true);
			Assert.Equal(new[] { "Buy milk|@shop|Home" }, p.Rows("_table1"));
			// An empty exact filter brings back all three rows in their file order.
			Filter(p, 2, "", true);
			Assert.Equal(AllRows, p.Rows("_table1"));
		}
	}

	[Fact]
	public void ClearFilterAndCancelShowAllRowsAgain()
	{
		using (Program p = Start())
		{
			// Index 0 is Desc, so Buy keeps only Buy milk until clear filter shows every row
			// again.
			Filter(p, 0, "Buy", false);
			p.Click("_clearfilter");
			Assert.Equal(AllRows, p.Rows("_table1"));
			p.Click("_btnfilter");
			p.Click("_buttonfiltercancel");
			Assert.False(Visible(p, "_panelfilter"));
		}
	}

	[Fact]
	public void FilterOnAFieldNamedWithASpaceKeepsItsMatches()
	{
		// A field named with a space, Action Date, must still work in the filter expression, which
		// keeps only the row whose date contains -03-.
		Program.Files("Fields.ini", "Desc;Action Date\r\n", Action1, "Call Bob;2008-01-02\r\nBuy milk;2008-03-04\r\n");
		using (Program p = new Program())
		{
			Filter(p, 1, "-03-", false);
			Assert.Equal(new[] { "Buy milk|2008-03-04" }, p.Rows("_table1"));
		}
	}

	[Fact]
	public void SortOrdersTheListByTheChosenFieldAscOrDesc()
	{
		using (Program p = Start())
		{
			p.Click("_btnsort");
			Assert.True(Visible(p, "_panelsort"));
			Assert.Equal(new[] { "Desc", "Context", "Project" }, p.On(() => p.Control<CEnhancedCombo>("_cmbxsort").Items.Cast<string>().ToArray()));
			// As the combos open, they pick Desc and ascending; setting the order combo to index 1
			// then reverses the order.
			p.Click("_buttonsort");
			Assert.Equal(new[] { "Buy milk|@shop|Home", "Call Bob|@phone|Garden", "Mow lawn|@home|Garden" }, p.Rows("_table1"));
			p.Click("_btnsort");
			p.On(() => p.Control<CEnhancedCombo>("_cmbxsortorder").SelectedIndex = 1);
			p.Click("_buttonsort");
			Assert.Equal(new[] { "Mow lawn|@home|Garden", "Call Bob|@phone|Garden", "Buy milk|@shop|Home" }, p.Rows("_table1"));
			Assert.False(Visible(p, "_panelsort"));
			p.Click("_btnsort");
			p.Click("_buttonsortcancel");
			Assert.False(Visible(p, "_panelsort"));
		}
	}

	[Fact]
	public void DeleteRemovesTheSelectedRowAndOffersToSaveOnImport()
	{
		using (Program p = Start())
		{
			// Row 1 is Buy milk, which the confirmation names. After the delete, the import asks
			// to save the changed list: Yes writes the two rows left to the action file, and
			// Cancel answers the dialog that follows. Dropping '\r' makes the check hold whatever
			// line ending is written.
			Select(p, "_table1", 0, 1);
			Assert.Contains("Buy milk", p.Click("_buttondelna", "Yes"));
			Assert.Equal(new[] { "Call Bob|@phone|Garden", "Mow lawn|@home|Garden" }, p.Rows("_table1"));
			Assert.Contains("Your action list has changed", p.Click("_csv", "Yes", "Cancel"));
			Assert.Equal("Call Bob;@phone;Garden\nMow lawn;@home;Garden\n", Program.Read(Action1).Replace("\r", ""));
		}
	}

	[Fact]
	public void SetupAfterADeleteOffersToSaveTheListAsItStood()
	{
		using (Program p = Start())
		{
			Select(p, "_table1", 0, 1);
			p.Click("_buttondelna", "Yes");
			p.Click("_setup");
			// Changing the setup after a delete first offers to save the list with its old
			// columns, so the file keeps three fields a row.
			Choose(p, 1, 8);
			Assert.Contains("Your action list has changed", p.Click("_buttonok", "Yes"));
			Assert.Equal("Call Bob;@phone;Garden\nMow lawn;@home;Garden\n", Program.Read(Action1).Replace("\r", ""));
			p.Click("_csv", "Cancel");
		}
	}

	[Fact]
	public void DeleteAnsweredNoLeavesTheList()
	{
		using (Program p = Start())
		{
			Select(p, "_table1", 0, 1);
			// Answering No keeps all three rows in place.
			p.Click("_buttondelna", "No");
			Assert.Equal(AllRows, p.Rows("_table1"));
			p.Click("_csv", "Cancel");
		}
	}

	[Fact]
	public void DeletingTheOnlyActionEmptiesTheListAndDeletesTheFile()
	{
		Program.Files("Fields.ini", "Desc;Context\r\n", Action1, "Call Bob;@phone\r\nBuy milk;@shop\r\n");
		using (Program p = new Program())
		{
			// With no cell selected, each delete takes the grid's current row. The second delete
			// empties the two-row list, and the program then hides the table and removes the
			// action file rather than leaving an empty one.
			p.Click("_buttondelna", "Yes");
			Assert.Contains("now empty", p.Click("_buttondelna", "Yes", "OK"));
			Assert.Empty(p.Rows("_table1"));
			Assert.False(Visible(p, "_table1"));
			Assert.False(File.Exists(Program.InDir(Action1)));
		}
	}

	[Fact]
	public void ExportXmlWritesTheRowsToTheChosenFile()
	{
		using (Program p = Start())
		{
			// The save dialog's FileName is set first, so "Save" answers it. The table's XML then
			// lands there, with each cell as an element named after its column.
			p.Control<SaveFileDialog>("_savedialog1").FileName = Program.InDir("actions.xml");
			p.Click("_xml", "Save");
			string xml = Program.Read("actions.xml");
			Assert.Contains("<Desc>Call Bob</Desc>", xml);
			Assert.Contains("<Project>Home</Project>", xml);
		}
	}

	[Fact]
	public void CloseFileEmptiesAndHidesTheList()
	{
		using (Program p = Start())
		{
			p.Click("_clear");
			Assert.Empty(p.Rows("_table1"));
			Assert.False(Visible(p, "_table1"));
		}
	}

	[Fact]
	public void ExitOffersToSaveThenAsksBeforeClosing()
	{
		using (Program p = Start())
		{
			Select(p, "_table1", 0, 0);
			p.Click("_buttondelna", "Yes");
			// The first close answers Yes to the save offer and No to closing, so the list is
			// written and the program stays open. The second close, with nothing left to save,
			// asks only whether to close.
			Assert.Contains("Do you really want to close the program?", p.Click("_close", "Yes", "No"));
			Assert.Equal("Buy milk;@shop;Home\nMow lawn;@home;Garden\n", Program.Read(Action1).Replace("\r", ""));
			Assert.False(p.Ended);
			p.Click("_close", "Yes");
			// Ended is waited for rather than read right after the click.
			Program.Until(() => p.Ended);
		}
	}
}
