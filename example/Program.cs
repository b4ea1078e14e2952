using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the host: dotnet run --project example -- [--data DIR] [--seed N] [--language Russian] [--web DIR] [--debug],
/// then one command a line on standard input (or a file fed to it).
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		string data = Path.Combine(Environment.CurrentDirectory, "savedata");
		string web = null;
		int seed = 1;
		var language = SystemLanguage.English;
		bool debug = args.Contains("--debug");
		args = args.Where(a => a != "--debug").ToArray();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else if (args[i] == "--language") language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true);
			else if (args[i] == "--web") web = args[i + 1];
		}
		Console.WriteLine("Snowboard host; data in " + data + ". Commands: " + Host.Commands);
		var host = new Host(data, seed, language, web, Console.WriteLine, debug);
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null)
			host.Run(line);
		return 0;
	}
}
