using System;
using UnityEngine;

// The start: builds the scene, then runs one command a line from standard input until the input
// ends or the game calls Application.Quit.
Scene scene = Scene.Build();
string line;
while (!Application.HasQuit && (line = Console.ReadLine()) != null)
{
	try
	{
		scene.Do(line);
	}
	catch (FormatException)
	{
		Console.WriteLine("not a number: " + line);
	}
}
