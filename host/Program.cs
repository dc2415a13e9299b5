// The start: plays the engine's part, reading one command a line from standard input (host).
using System;
using Host;

string platform = "Android", data = null;
for (int i = 0; i < args.Length; i++)
{
    // Options are read in pairs, so a flag with no value after it, or any other word, prints the
    // usage and exits with code 2.
    if (args[i] == "--platform" && i + 1 < args.Length) platform = args[++i];
    else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else { Console.Error.WriteLine("usage: dotnet run --project host [-- --platform NAME] [--data DIR]"); return 2; }
}
Runner runner;
try { runner = new Runner(platform, data); }
catch (ArgumentException e) { Console.Error.WriteLine(e.Message); return 2; }
string line;
// Reading stops at the end of input or once a quit command has set Quitted. Piped input is echoed
// with "> " so a transcript shows each command above its screen.
while (!runner.Quitted && (line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
    if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
    runner.Execute(line);
}
// Quit returns early when a quit command already ran, so calling it again at the end is harmless.
runner.Quit();
return 0;
