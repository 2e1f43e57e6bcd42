// Stand-in for the phone: builds the app with MauiProgram.CreateMauiApp() on the MAUI stand-in, shows its
// MainPage, then takes one command a line from standard input and prints what the screen shows:
//   show | press <text> | type <entry> <text> | select <n> | scan <raw> | answer <text> | back | wait <text>
// Each dialog is printed when it opens. End of input ends the program; it exits 1 if a command failed.
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using NORLALIO.Core;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;

Dialog.Opened += dialog => Console.WriteLine("Dialoog: " + dialog);
using var device = new StandInDevice(MauiProgram.CreateMauiApp(), raw => ScanMessenger.SendScan(new Scan { Raw = raw }));
device.Settle();
Console.Write(device.Show());
var failed = false;
var errors = 0;

string? line;
while ((line = Console.ReadLine()) != null)
{
    var space = line.IndexOf(' ');
    var command = space < 0 ? line.Trim() : line[..space];
    var rest = space < 0 ? "" : line[(space + 1)..];
    Console.WriteLine("> " + line);
    try
    {
        switch (command)
        {
            case "show": break;
            case "press": device.Press(rest); break;
            case "select": device.Select(int.Parse(rest)); break;
            case "scan": device.Scan(rest); break;
            case "answer": device.Answer(rest); break;
            case "back": device.Back(); break;
            case "type":
                var entry = device.EntryKeys().Where(k => rest.StartsWith(k + " ") || rest == k).MaxBy(k => k.Length)
                            ?? throw new InvalidOperationException("Geen invoerveld gevonden in: " + rest);
                device.Type(entry, rest[Math.Min(rest.Length, entry.Length + 1)..]);
                break;
            case "wait":
                if (!device.WaitFor(rest, 10)) throw new InvalidOperationException("Niet op het scherm verschenen: " + rest);
                break;
            default: throw new InvalidOperationException("Onbekend commando: " + command);
        }
    }
    catch (Exception e) when (e is InvalidOperationException or FormatException or ArgumentOutOfRangeException)
    {
        Console.WriteLine("FOUT: " + e.Message);
        failed = true;
    }
    device.Settle();
    foreach (var error in device.Errors.Skip(errors)) Console.WriteLine("FOUT in de app: " + error);
    errors = device.Errors.Count;
    Console.Write(device.Show());
}

return failed || errors > 0 ? 1 : 0;
