// The stand-in phone's console (not a real device or emulator): switches the stand-in phone on,
// starts the transit stand-in in this process unless its address already answers, launches the
// app and reads phone commands on standard input, one a line, printing what each shows.
//
//   dotnet run --project stubs/Device -- [--data DIR] [--locale xx-YY] < script
using System;
using System.IO;
using System.Text;
using Android.Phone;

var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mydepartures-phone");
var locale = "en-GB";
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length)
    {
        data = args[++i];
    }
    else if (args[i] == "--locale" && i + 1 < args.Length)
    {
        locale = args[++i];
    }
    else
    {
        Console.Error.WriteLine("usage: Device [--data DIR] [--locale xx-YY]   (commands on standard input)");
        return 2;
    }
}

Console.OutputEncoding = Encoding.UTF8;
var phone = Phone.Start(data, locale);
var prefix = phone.AppString("here_transit_url").TrimEnd('/') + "/";
var server = TransitServer.Server.IsAnswering(prefix) ? null : TransitServer.Server.Start(prefix);
Console.WriteLine("phone on: data " + phone.DataDir + ", locale " + locale + "; transit stand-in "
    + (server == null ? "already answering" : "started") + " at " + prefix);
Console.WriteLine("> launch");
Console.Write(phone.Execute("launch"));
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0)
    {
        continue;
    }
    Console.WriteLine("> " + line.Trim());
    Console.Write(phone.Execute(line));
    if (line.Trim() == "quit")
    {
        break;
    }
}
phone.Quit();
server?.Dispose();
return 0;
