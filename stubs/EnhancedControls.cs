// Stand-in for the Basic4ppc runtime's controls (Dbasic.EnhancedControls), written from the program's own calls
// over Windows Forms: each control's event runs the program's sub "<control name>_<event>" where it has one.
namespace Dbasic.EnhancedControls
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	public interface IEnhancedControl
	{
		string propName { get; }
		void AddRunTimeEvent(string eventName, string subName);
	}

	public class CEnhancedForm : Form, IEnhancedControl
	{
		private b4p program;
		public string name;
		public Graphics graphics;
		public bool cancelClose;

		public CEnhancedForm(Runtime program)
		{
			this.program = (b4p)program;
			StartPosition = FormStartPosition.Manual;
			Bounds = Screen.PrimaryScreen.WorkingArea;
			BackgroundImage = new Bitmap(Width, Height);
			graphics = Graphics.FromImage(BackgroundImage);
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			FormClosing += delegate(object sender, FormClosingEventArgs e)
			{
				if (program.quitFlag) return;
				cancelClose = false;
				program.RunSub(name + "_close");
				if (this == program.mainForm)
				{
					e.Cancel = cancelClose;
					return;
				}
				e.Cancel = true;
				Hide();
			};
			FormClosed += delegate
			{
				if (this == program.mainForm) program.CloseProgram();
			};
		}

		// The first form shown is the main form, the one the program runs; once it runs, show() brings a form to the front.
		public void show()
		{
			if (program.mainForm == null) program.mainForm = this;
			program.shownForm = this;
			if (!program.mainForm.IsHandleCreated) return;
			Show();
			WindowState = FormWindowState.Normal;
			BringToFront();
			Activate();
		}
	}

	public class CEnhancedPanel : Panel, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedPanel(Runtime program)
		{
			this.program = (b4p)program;
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			Click += delegate { program.RunSub(name + "_click"); };
		}
	}

	public class CEnhancedLabel : Label, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedLabel(Runtime program)
		{
			this.program = (b4p)program;
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}
	}

	public class CEnhancedButton : Button, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedButton(Runtime program)
		{
			this.program = (b4p)program;
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			Click += delegate { program.RunSub(name + "_click"); };
		}
	}

	public class CEnhancedCheckBox : CheckBox, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedCheckBox(Runtime program)
		{
			this.program = (b4p)program;
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			Click += delegate { program.RunSub(name + "_click"); };
		}
	}

	public class CEnhancedTextBox : TextBox, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedTextBox(Runtime program)
		{
			this.program = (b4p)program;
		}

		public string propName { get { return name; } }

		public bool multiline { get { return Multiline; } set { Multiline = value; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			GotFocus += delegate { program.RunSub(name + "_gotfocus"); };
			LostFocus += delegate { program.RunSub(name + "_lostfocus"); };
		}
	}

	public class CEnhancedCombo : ComboBox, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedCombo(Runtime program)
		{
			this.program = (b4p)program;
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			SelectedIndexChanged += delegate { program.RunSub(name + "_selectionchanged", SelectedIndex.ToString(b4p.cul), Convert.ToString(SelectedItem)); };
		}
	}

	public class CEnhancedMenu : MenuItem, IEnhancedControl
	{
		private b4p program;
		public string name;

		public CEnhancedMenu(Runtime program)
		{
			this.program = (b4p)program;
		}

		public string propName { get { return name; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		// A form's name puts the menu on that form's menu bar, a menu's name under that menu.
		public void AddToObject(string parentName)
		{
			Form form = program.htControls[parentName] as Form;
			if (form != null && form.Menu == null) form.Menu = new MainMenu();
			Menu parent = form != null ? form.Menu : (Menu)program.htControls[parentName];
			parent.MenuItems.Add(this);
		}

		public void AddEvents()
		{
			Click += delegate { program.RunSub(name + "_click"); };
		}
	}

	// A grid over dataTable.DefaultView, with one table style that maps the columns. The grid binds again at each
	// change of the view, before Mono's CurrencyManager moves it to a row that it has not made yet (a first row);
	// a column's style comes before its column, so that binding takes it in; a removed style takes its edit box
	// off the grid, where Mono leaves it (hidden with the grid, it shows the old cell's text when the grid shows again).
	public class CEnhancedTable : DataGrid, IEnhancedControl
	{
		private b4p program;
		public string name;
		public DataTable dataTable;

		public CEnhancedTable(Runtime program, string name)
		{
			this.program = (b4p)program;
			ReadOnly = true;
			dataTable = new DataTable(name);
			dataTable.DefaultView.AllowNew = false;
			DataGridTableStyle style = new DataGridTableStyle();
			style.MappingName = name;
			TableStyles.Add(style);
			dataTable.DefaultView.ListChanged += delegate { DataSource = null; DataSource = dataTable.DefaultView; };
			DataSource = dataTable.DefaultView;
		}

		public string propName { get { return name; } }

		public Color propColor { get { return BackColor; } set { BackColor = value; BackgroundColor = value; } }

		public void AddRunTimeEvent(string eventName, string subName)
		{
			program.CEnhancedObject.AddRunTimeEvent(this, name, eventName, subName);
		}

		public void AddEvents()
		{
			CurrentCellChanged += delegate
			{
				program.RunSub(name + "_selectionchanged", TableStyles[0].GridColumnStyles[CurrentCell.ColumnNumber].MappingName, CurrentCell.RowNumber.ToString(b4p.cul));
			};
		}

		public void AddCol(Type type, string colName, int width, bool computed)
		{
			DataGridTextBoxColumn column = new DataGridTextBoxColumn();
			column.MappingName = colName;
			column.HeaderText = colName;
			column.Width = width;
			TableStyles[0].GridColumnStyles.Add(column);
			dataTable.Columns.Add(colName, type);
		}

		public void RemoveCol(string colName)
		{
			Controls.Remove(((DataGridTextBoxColumn)TableStyles[0].GridColumnStyles[colName]).TextBox);
			if (dataTable.DefaultView.Sort.Contains(colName)) dataTable.DefaultView.Sort = "";
			if (dataTable.DefaultView.RowFilter.Contains(colName)) dataTable.DefaultView.RowFilter = "";
			TableStyles[0].GridColumnStyles.Remove(TableStyles[0].GridColumnStyles[colName]);
			dataTable.Columns.Remove(colName);
		}

		public void AddRow(object[] values)
		{
			dataTable.Rows.Add(values);
		}

		public object GetCell(string colName, int row, bool fromView)
		{
			return dataTable.DefaultView[row][colName].ToString();
		}

		// Replaces the rows with the file's lines; with createColumns the header line names the new columns.
		public void LoadCSV(string file, char separator, bool hasHeader, bool createColumns)
		{
			ArrayList lines = ReadCSV(File.ReadAllText(Path.Combine(program.b4pdir, file)), separator);
			dataTable.Clear();
			if (createColumns)
			{
				while (dataTable.Columns.Count > 0) RemoveCol(dataTable.Columns[0].ColumnName);
				foreach (string colName in (string[])lines[0]) AddCol(typeof(string), colName, 100, false);
			}
			for (int i = hasHeader ? 1 : 0; i < lines.Count; i++) dataTable.Rows.Add((object[])lines[i]);
		}

		public void SaveCSV(string file, char separator, bool header)
		{
			using (StreamWriter writer = new StreamWriter(Path.Combine(program.b4pdir, file)))
			{
				if (header)
				{
					string[] names = new string[dataTable.Columns.Count];
					for (int i = 0; i < names.Length; i++) names[i] = dataTable.Columns[i].ColumnName;
					WriteCSVLine(writer, names, separator);
				}
				foreach (DataRow row in dataTable.Rows) WriteCSVLine(writer, row.ItemArray, separator);
			}
		}

		public void SaveXML(string file)
		{
			dataTable.WriteXml(Path.Combine(program.b4pdir, file));
		}

		private static void WriteCSVLine(StreamWriter writer, object[] values, char separator)
		{
			for (int i = 0; i < values.Length; i++)
			{
				string value = values[i].ToString();
				if (value.IndexOfAny(new char[] { separator, '"', '\r', '\n' }) >= 0) value = "\"" + value.Replace("\"", "\"\"") + "\"";
				writer.Write(i == 0 ? value : separator + value);
			}
			writer.WriteLine();
		}

		// Splits the text into lines of values; a value that starts with a quote runs to its closing quote.
		private static ArrayList ReadCSV(string text, char separator)
		{
			ArrayList lines = new ArrayList();
			ArrayList values = new ArrayList();
			StringBuilder value = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i <= text.Length; i++)
			{
				char c = i < text.Length ? text[i] : '\n';
				if (quoted && c == '"' && i + 1 < text.Length && text[i + 1] == '"') value.Append(text[++i]);
				else if (c == '"' && (quoted || value.Length == 0)) quoted = !quoted;
				else if (quoted || (c != separator && c != '\n' && c != '\r')) value.Append(c);
				else if (c != '\r')
				{
					values.Add(value.ToString());
					value.Length = 0;
					if (c == separator) continue;
					if (values.Count > 1 || ((string)values[0]).Length > 0) lines.Add(values.ToArray(typeof(string)));
					values.Clear();
				}
			}
			return lines;
		}
	}
}
