using System;
using System.IO;
using System.Linq;

// The host's part: dotnet run --project example -- DATA New ID LENGTH WIDTH HEIGHT (or DATA Clone ID,
// DATA Preview ID) [--photo FILE], then typed lines on standard input (see Player).
int photo = Array.IndexOf(args, "--photo");
string[] design = args.Where((a, i) => i != photo && i != photo + 1 || photo < 0).ToArray();
if (design.Length != 3 && design.Length != 6)
{
    Console.Error.WriteLine("usage: DATA New ID LENGTH WIDTH HEIGHT | DATA Clone ID | DATA Preview ID [--photo FILE]");
    return 2;
}
Designer designer = new Designer(design[0], design[1..], photo >= 0 ? Path.GetFullPath(args[photo + 1]) : null, Console.WriteLine);
string line;
while (!designer.host.finished && (line = Console.ReadLine()) != null) designer.player.Run(line);
return 0;
