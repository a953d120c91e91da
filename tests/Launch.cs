using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the example program, as a phone starts the app: its own fresh copy of the game,
/// the stand-ins and the example, fed the typed lines, giving back what it printed.
/// </summary>
class Launch : AssemblyLoadContext
{
	Launch() : base(true)
	{
	}

	protected override Assembly Load(AssemblyName name)
	{
		return name.Name is "Example" or "Game" or "Stubs" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
	}

	public static string NewFolder(Dictionary<string, string> prefs = null)
	{
		string folder = Directory.CreateTempSubdirectory("game").FullName;
		if (prefs != null)
			File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
		return folder;
	}

	/// <summary>Runs the program; before gets the launch's stand-in types by name, to set what a test alone may set.</summary>
	public static string Run(string folder, string input, Action<Func<string, Type>> before = null)
	{
		var launch = new Launch();
		Assembly stubs = launch.LoadFromAssemblyName(new AssemblyName("Stubs"));
		before?.Invoke(stubs.GetType);
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		Console.SetIn(new StringReader(input));
		try
		{
			launch.LoadFromAssemblyName(new AssemblyName("Example")).EntryPoint.Invoke(null, new object[] { new[] { folder } });
		}
		finally
		{
			Console.SetOut(console);
			launch.Unload();
		}
		return output.ToString();
	}

	public static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}
}
