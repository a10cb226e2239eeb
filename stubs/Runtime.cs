// Stand-in for the Basic4ppc runtime that the generated program was compiled against:
// Dbasic.Runtime (the base of b4p), the sub delegates, CEnhancedObject, Other, the comparers and the streams.
// Written from the program's own calls; it does the work over Windows Forms and System.IO.
namespace Dbasic
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Text;

	public delegate string del0();
	public delegate string del1(string var_1);
	public delegate string del2(string var_1, string var_2);

	public class Runtime
	{
		public Runtime()
		{
			b4p program = (b4p)this;
			b4p.cul = CultureInfo.InvariantCulture;
			program.caseCompare = Comparer.DefaultInvariant;
			program.caseNotCompare = CaseInsensitiveComparer.DefaultInvariant;
			program.numbersCompare = new CCompareNumbers();
		}

		// Runs the program's sub of that name, where it has one.
		public string RunSub(string subName, params string[] args)
		{
			Delegate sub = (Delegate)((b4p)this).htSubs[subName];
			return sub == null ? "" : (string)sub.DynamicInvoke(args);
		}
	}

	public class CEnhancedObject
	{
		private b4p program;
		public Hashtable htShemotAzamim = new Hashtable();

		public CEnhancedObject(b4p program)
		{
			this.program = program;
		}

		// The handler of the library objects' events: runs the object's sub for the event it has one for.
		public void MetapelEruim(object sender, EventArgs e)
		{
			foreach (EventInfo ev in sender.GetType().GetEvents())
			{
				string subName = htShemotAzamim[sender] + "_" + ev.Name.ToLower(b4p.cul);
				if (program.htSubs.Contains(subName))
				{
					program.RunSub(subName);
					return;
				}
			}
		}

		public object GetControlStringOrRef(string name)
		{
			return program.htControls["_" + name.ToLower(b4p.cul)];
		}

		public void AddRunTimeEvent(object control, string name, string eventName, string subName)
		{
			EventInfo ev = control.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			ev.AddEventHandler(control, new EventHandler(delegate { program.RunSub(subName); }));
		}
	}

	public class Other
	{
		private b4p program;

		public Other(b4p program)
		{
			this.program = program;
		}

		// Opens the file with the system's handler (xdg-open; Mono's shell execute does not); the program passes no arguments.
		public void Shell(string file, string args)
		{
			Process.Start("xdg-open", "\"" + Path.Combine(program.b4pdir, file) + "\"");
		}

		public int FileSearch(string listName, string folder, string pattern)
		{
			folder = Path.Combine(program.b4pdir, folder);
			if (!Directory.Exists(folder)) return 0;
			string[] files = Directory.GetFiles(folder, pattern);
			((ArrayList)program.htControls[listName]).AddRange(files);
			return files.Length;
		}

		public IComparer GetComparar(int kind)
		{
			if (kind == 0) return program.caseCompare;
			if (kind == 1) return program.caseNotCompare;
			return program.numbersCompare;
		}
	}

	public class CCompareNumbers : IComparer
	{
		public int Compare(object x, object y)
		{
			return double.Parse(x.ToString(), b4p.cul).CompareTo(double.Parse(y.ToString(), b4p.cul));
		}
	}

	public interface IStream
	{
		void Close();
	}

	public class CStreamWriter : StreamWriter, IStream
	{
		public CStreamWriter(string path, bool append, Encoding encoding) : base(path, append, encoding)
		{
		}
	}
}
