using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Dbasic;
using Xunit;

public class DeviceTests
{
	static Program Start()
	{
		Program.Files("Fields.ini", "Desc;Topic\r\n", Program.ActionsDir + "/action1.txt", "Dig;Garden\r\nPaint;House\r\n");
		return new Program();
	}

	static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	[Fact]
	public void MinimizeSavesGoesToTheTrayAndTheTrayIconBringsTheListBack()
	{
		using (Program p = Start())
		{
			// Deleting the first row marks the list as changed, so minimizing offers to save it;
			// Yes writes the one row left.
			p.Click("_buttondelna", "Yes");
			Assert.Contains("Your action list has changed", p.Click("_fileminimize", "Yes"));
			Assert.Equal("Paint;House\n", Program.Read(Program.ActionsDir + "/action1.txt").Replace("\r", ""));
			NotifyIcon icon = Field<NotifyIcon>(p.App.htControls["_ni"], "icon");
			Assert.True(icon.Visible);
			p.Do(() => typeof(NotifyIcon).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { EventArgs.Empty }));
			Assert.Equal(FormWindowState.Normal, p.On(() => p.App.mainForm.WindowState));
			Assert.False(icon.Visible);
		}
	}

	[Fact]
	public void AboutShowsTheVersionAndTheNetVersion()
	{
		using (Program p = Start())
		{
			string said = p.Click("_about", "OK");
			Assert.Contains("TRPPC 2.3", said);
			Assert.Contains("Net version: " + Environment.Version, said);
			p.Click("_menutv");
			Assert.Contains("TRPPC 2.3", p.Click("_menuaboutth", "OK"));
		}
	}

	[Fact]
	public void HelpOpensHelpHtmlWithTheSystemsHandler()
	{
		string bin = Program.InDir("handler");
		Directory.CreateDirectory(bin);
		// A fake xdg-open placed first on PATH appends its first argument to the file opened.
		// Other.Shell starts xdg-open with the quoted path of the file under the program's folder.
		File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + Path.Combine(bin, "opened") + "\"\n");
		System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "xdg-open") + "\"").WaitForExit();
		// Removing opened first means only this test's calls are counted.
		File.Delete(Path.Combine(bin, "opened"));
		Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
		using (Program p = Start())
		{
			p.Click("_help");
			p.Click("_menutv");
			p.Click("_menuhelpth");
			// Process.Start does not wait for the script, so the test waits until both help menus,
			// the main one and the tree view's, have written a line.
			Program.Until(() => File.Exists(Path.Combine(bin, "opened")) && File.ReadAllLines(Path.Combine(bin, "opened")).Length == 2);
			Assert.Equal(new[] { Program.InDir("help.html"), Program.InDir("help.html") }, File.ReadAllLines(Path.Combine(bin, "opened")));
			Assert.Contains("<title>TRPPC Help</title>", Program.Read("help.html"));
		}
	}

	[Fact]
	public void FocusInTheFilterThoughtOrTopicBoxEnablesTheSoftKeyboard()
	{
		using (Program p = Start())
		{
			// Enabled of the program's private InputPanel, which focus moving into and out of the
			// text boxes switches.
			Func<bool> keyboard = () => Field<Microsoft.WindowsCE.Forms.InputPanel>(p.App, "inputPanel").Enabled;
			p.Click("_btnfilter");
			p.On(() => p.Control<TextBox>("_txtfilter").Focus());
			Assert.True(keyboard());
			p.On(() => p.Control<Button>("_buttonfilter").Focus());
			Assert.False(keyboard());
			p.Click("_menutv");
			p.Click("_buttonnew");
			foreach (string box in new[] { "_tbxthought", "_tbxtopic" })
			{
				p.On(() => p.Control<TextBox>(box).Focus());
				Assert.True(keyboard());
				p.On(() => p.Control<Button>("_buttonthoughtcancel").Focus());
				Assert.False(keyboard());
			}
		}
	}

	[Fact]
	public void TheScreenIsLaidOutAtTheStartAndWhenTheFormIsResized()
	{
		using (Program p = Start())
		{
			Func<string> bounds = () => p.On(() => p.Control<Panel>("_panel4").Bounds + " " + p.Control<Panel>("_panel3").Bounds + " " + p.Control<Panel>("_paneltree").Size);
			string screen = "{X=0,Y=0,Width=480,Height=588}";
			Assert.Equal(screen + " " + screen + " {Width=480, Height=588}", bounds());
			// The panels are shrunk by hand, so the resize, which FormLib forwards from the form's
			// Resize, must lay them out again. They are expected back at the start's bounds even
			// though the form is now 10 narrower.
			p.On(() => { p.Control<Panel>("_panel4").Width = 100; p.Control<Panel>("_panel3").Width = 100; });
			p.On(() => p.App.mainForm.Width -= 10);
			Assert.Equal(screen + " " + screen + " {Width=480, Height=588}", bounds());
		}
	}
}
