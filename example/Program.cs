// Starts the editor: each line read is one command, answered with the state after it.
using System;

var host = new editorHost();
Console.WriteLine(host.state());
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine(host.run(line));
}
