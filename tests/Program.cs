// The test harness: starts the real program as Main does, on its own STA thread, runs its subs on its UI thread
// through htSubs, reads and sets its controls through htControls, and answers its dialogs.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Dbasic;
using Dbasic.EnhancedControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Program : IDisposable
{
	/// <summary>
	/// Every file the program reads or writes lies in the folder of its own assembly.
	/// </summary>
	public static readonly string Dir = Path.GetDirectoryName(typeof(b4p).Assembly.Location);
	/// <summary>
	/// On Unix these Windows-style names are not rooted, so Path.Combine(Dir, ...) keeps them
	/// inside Dir as names containing backslashes.
	/// </summary>
	public const string ActionsDir = @"C:\mesdocs\Phoenix Mes documents";
	public const string ThoughtsFile = @"\My Documents\TRThoughts.txt";
	public b4p App;
	private Thread thread;
	private IAsyncResult running;

	// Lays out the program's files afresh in its folder: pairs of a name (ActionsDir + "/action1.txt" for an action file) and its content.
	public static void Files(params string[] nameAndContent)
	{
		// Removes what earlier tests left behind, so no state carries over from one test to the
		// next.
		foreach (string file in Directory.GetFiles(Dir, "*.txt").Concat(Directory.GetFiles(Dir, "*.ini")).Concat(Directory.GetFiles(Dir, "*.xml"))) File.Delete(file);
		if (Directory.Exists(Path.Combine(Dir, ActionsDir))) Directory.Delete(Path.Combine(Dir, ActionsDir), true);
		Directory.CreateDirectory(Path.Combine(Dir, ActionsDir));
		// The arguments come in pairs; an odd count makes the last name throw
		// IndexOutOfRangeException.
		for (int i = 0; i < nameAndContent.Length; i += 2) File.WriteAllText(InDir(nameAndContent[i]), nameAndContent[i + 1]);
	}

	public static string InDir(string name)
	{
		return Path.Combine(Dir, name);
	}

	public static string Read(string name)
	{
		return File.ReadAllText(InDir(name));
	}

	// Starts the program and waits until its main form runs or it shows a dialog.
	public Program()
	{
		// App is created without its constructor and assigned before the constructor runs. The
		// constructor only returns when the program ends, so this is how the test thread can watch
		// App.mainForm while the program is running.
		App = (b4p)FormatterServices.GetUninitializedObject(typeof(b4p));
		ConstructorInfo ctor = typeof(b4p).GetConstructor(new Type[] { typeof(string[]) });
		thread = new Thread(delegate () { ctor.Invoke(App, new object[] { new string[0] }); });
		// The constructor runs the program's message loop on this thread, and Windows Forms needs
		// STA for that.
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		// A dialog can appear before the main form does, for example for an incompatible file, and
		// then the main form does not show until it is answered.
		Until(() => Dialog() != null || (App.mainForm != null && App.mainForm.Visible && App.mainForm.IsHandleCreated));
		// Handles are checked on the UI thread, because some child windows are created after the
		// form itself is visible.
		if (Dialog() == null) Until(() => On(() => Shown(App.mainForm)));
	}

	// Whether the control and its visible children have their windows (Mono makes some of them late).
	private static bool Shown(Control control)
	{
		return control.IsHandleCreated && control.Controls.Cast<Control>().All(c => !c.Visible || Shown(c));
	}

	public T Control<T>(string name)
	{
		return (T)App.htControls[name];
	}

	public CEnhancedTable Table(string name)
	{
		return Control<CEnhancedTable>(name);
	}

	// The rows of a table's view, each row's values joined by '|'.
	public string[] Rows(string table)
	{
		return On(() => Table(table).dataTable.DefaultView.Cast<System.Data.DataRowView>().Select(r => string.Join("|", r.Row.ItemArray)).ToArray());
	}

	public string[] Columns(string table)
	{
		return On(() => Table(table).dataTable.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName).ToArray());
	}

	// Runs a sub on the program's UI thread, clicking in turn the dialog buttons named by answers, and returns the dialogs' texts.
	public string Run(string sub, params string[] answers)
	{
		return Do(() => App.RunSub(sub), answers);
	}

	// Clicks a menu or a button of the program, as a user does, and answers its dialogs.
	public string Click(string name, params string[] answers)
	{
		return Do(() => { object control = App.htControls[name]; if (control is MenuItem) ((MenuItem)control).PerformClick(); else ((Button)control).PerformClick(); }, answers);
	}

	public string Do(Action act, params string[] answers)
	{
		// BeginInvoke rather than Invoke: act may open a modal dialog that blocks the UI thread
		// until it is answered below. Keeping it in running lets Dispose wait for it.
		IAsyncResult done = running = App.mainForm.BeginInvoke(act);
		string said = Answer(answers);
		Until(() => done.IsCompleted || Dialog() != null);
		Form unexpected = Dialog();
		// Once the answers run out, act must be done. A dialog still showing was not expected, and
		// its texts go into the exception.
		if (!done.IsCompleted) throw new InvalidOperationException("unexpected dialog: " + unexpected.Invoke(new Func<string>(() => Texts(unexpected))));
		// EndInvoke rethrows any exception act threw on the UI thread.
		App.mainForm.EndInvoke(done);
		return said;
	}

	// Clicks in turn the dialog buttons named, and returns the dialogs' texts.
	public string Answer(params string[] answers)
	{
		string said = "";
		foreach (string answer in answers)
		{
			Form dialog = null;
			Button button = null;
			// The dialog can be visible before its buttons exist, so wait for both together.
			Until(() => (dialog = Dialog()) != null && (button = Find<Button>(dialog, answer)) != null);
			said += dialog.Invoke(new Func<string>(() => Texts(dialog))) + "\n";
			dialog.Invoke(new Action(button.PerformClick));
			// Wait until it closes, so the next answer cannot find the same dialog again.
			Until(() => !dialog.Visible);
		}
		return said;
	}

	// A visible form of Windows Forms itself: a message box or a file dialog.
	public static Form Dialog()
	{
		// The program's own forms are CEnhancedForm and are excluded. ToArray takes a copy,
		// because the UI thread can open or close forms during the scan.
		return Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => !(f is CEnhancedForm) && f.Visible);
	}

	public T On<T>(Func<T> get)
	{
		return (T)App.mainForm.Invoke(get);
	}

	public void On(Action act)
	{
		App.mainForm.Invoke(act);
	}

	public bool Ended
	{
		get { return !thread.IsAlive; }
	}

	public static void Until(Func<bool> condition)
	{
		// Polls every 50 ms and gives up after 20 seconds.
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!condition())
		{
			if (DateTime.Now > end) throw new TimeoutException("the program did not get there");
			Thread.Sleep(50);
		}
	}

	private static T Find<T>(Control parent, string text) where T : Control
	{
		foreach (Control child in parent.Controls)
		{
			if (child is T && child.Text.Replace("&", "") == text) return (T)child;
			T found = Find<T>(child, text);
			if (found != null) return found;
		}
		return null;
	}

	private static string Texts(Control parent)
	{
		string texts = parent.Text;
		// A message box keeps its message in this private field rather than in a child control.
		FieldInfo message = parent.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
		if (message != null) texts += " " + message.GetValue(parent);
		foreach (Control child in parent.Controls) texts += " " + Texts(child);
		return texts;
	}

	public void Dispose()
	{
		App.quitFlag = true;
		// Leftover dialogs are closed first, because a pending act cannot finish while one of them
		// blocks the UI thread.
		for (Form dialog = Dialog(); dialog != null; dialog = Dialog())
		{
			dialog.Invoke(new Action(dialog.Close));
			Until(() => !dialog.Visible);
		}
		if (running != null) Until(() => running.IsCompleted);
		if (!Ended && App.mainForm != null) App.mainForm.BeginInvoke(new Action(App.mainForm.Close));
		// Join does not throw if the thread is still alive after 20 seconds.
		thread.Join(20000);
	}
}
