// The phone stand-in as a program: launches the app, then takes one command a line from standard
// input and prints the screen after each (see README.md).
//   dotnet run --project stubs/Cihaz -- [--sunucu http://127.0.0.1:5000/] [--veri <folder>]
using System;
using System.IO;

var sunucu = Array.IndexOf(args, "--sunucu") is var s && s >= 0 ? args[s + 1] : null;
var veri = Array.IndexOf(args, "--veri") is var v && v >= 0 ? args[v + 1] : Path.Combine(AppContext.BaseDirectory, "veri");
using (var telefon = new Cihaz.Telefon(veri, sunucu, Console.WriteLine))
{
    Console.WriteLine(telefon.Baslat());
    string satir;
    while ((satir = Console.ReadLine()) != null && satir.Trim() != "quit")
    {
        if (satir.Trim().Length == 0)
            continue;
        Console.WriteLine("> " + satir);
        Console.WriteLine(telefon.Komut(satir));
    }
}
