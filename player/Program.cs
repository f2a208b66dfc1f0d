// Starts the game: dotnet run --project player [-- --prefs FILE], then one command a line.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = "PlayerPrefs.txt";
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--prefs") prefs = args[i + 1];

		Player player = new Player(Console.Out);
		player.Start(prefs);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!player.Execute(line)) break;
		}
	}
}
