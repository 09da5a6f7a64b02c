// The start: plays the engine's part for the game's scripts. Reads one command a line from
// standard input (see the README) and prints what happens.
using System;

static class Program
{
	static void Main()
	{
		Host.Start(0);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Host.Do(line)) break;
	}
}
