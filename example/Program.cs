// The start: it does the host's part for the scripts in src/, the scene that holds them and the
// player that runs it, and reads what a user does from standard input.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class TestScene
{
	static readonly FieldInfo[] labels = Array.FindAll(typeof(TestCanvas).GetFields(), field => field.Name.StartsWith("lbl_"));

	public readonly TestCanvas canvas;

	// A PHPWrapper, an ExitOnEscape and a TestCanvas with a new UI element in each UI field, as the
	// scene holds them, and the scripts' address, as the Inspector sets it; then the scene's first frame.
	public TestScene(string scriptUrl)
	{
		Player.LoadScene();
		var php = new PHPWrapper();
		if (scriptUrl != null)
			php.scriptUrl = scriptUrl;
		new ExitOnEscape();
		canvas = new TestCanvas();
		foreach (var field in typeof(TestCanvas).GetFields())
			if (field.FieldType.Namespace == "UnityEngine.UI")
				field.SetValue(canvas, Activator.CreateInstance(field.FieldType));
		Player.Frame();
	}

	public static void Main(string[] args)
	{
		new TestScene(args.Length > 0 ? args[0] : null).Run(Console.In, Console.Out);
	}

	// A line at a time until Application.Quit was asked or the input ends; after each line the labels
	// whose text changed.
	public void Run(TextReader input, TextWriter output)
	{
		string line;
		while (!Application.quitRequested && (line = input.ReadLine()) != null)
		{
			var before = Array.ConvertAll(labels, Label);
			Handle(line);
			while (Player.coroutinesRunning)
				Frame();
			Frame();
			for (int i = 0; i < labels.Length; i++)
				if (Label(labels[i]) != before[i])
					output.WriteLine(labels[i].Name + ": " + Label(labels[i]));
		}
	}

	// `<field> <value>` fills a UI element, `<method>` clicks its button, `escape` holds that key for
	// one frame. An exception is written to standard error, as Unity logs it.
	void Handle(string line)
	{
		try
		{
			int space = line.IndexOf(' ');
			if (line == "escape")
				Input.held.Add("escape");
			else if (space < 0)
				typeof(TestCanvas).GetMethod(line).Invoke(canvas, null);
			else
			{
				object element = typeof(TestCanvas).GetField(line.Substring(0, space)).GetValue(canvas);
				string value = line.Substring(space + 1);
				if (element is InputField inputField)
					inputField.text = value;
				else if (element is Toggle toggle)
					toggle.isOn = bool.Parse(value);
				else
					((Dropdown)element).value = int.Parse(value);
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e.InnerException ?? e);
		}
	}

	// A key is held for one frame alone.
	void Frame()
	{
		Thread.Sleep(5);
		Player.Frame();
		Input.held.Clear();
	}

	string Label(FieldInfo label)
	{
		object element = label.GetValue(canvas);
		return (string)element.GetType().GetField("text").GetValue(element);
	}
}
