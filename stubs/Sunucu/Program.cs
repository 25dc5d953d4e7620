// The server stand-in: starts on the address given (or 127.0.0.1:5000) until stopped.
using Microsoft.Extensions.Hosting;

Sunucu.SunucuUygulamasi.Baslat(args.Length > 0 ? args[0] : "http://127.0.0.1:5000").WaitForShutdown();
