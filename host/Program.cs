// The console start: `dotnet run --project host`, commands from standard input (see README.md).
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		GameHost.Start(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save");
		bool prompt = !Console.IsInputRedirected;
		while (true)
		{
			if (prompt)
				Console.Write("> ");
			string line = Console.ReadLine();
			if (line == null)
				break;
			GameHost.Execute(line, Console.Out);
		}
	}
}
