using System;
using IXVEVO.SupportFramework.Common.Utilities;
using Microsoft.Win32;

// Registers a URL protocol for a program, shows what was written, then unregisters it.
// Usage: CustomProtocolExample.exe <exe-path> [protocol]
class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("Usage: CustomProtocolExample.exe <exe-path> [protocol]");
            return 1;
        }
        string exePath = args[0];
        string protocol = args.Length > 1 ? args[1] : "pritevel-example";

        Console.WriteLine("RegisterUrlProtocol: " + CustomProtocol.RegisterUrlProtocol(protocol, exePath));
        using (RegistryKey command = Registry.ClassesRoot.OpenSubKey(protocol + @"\shell\open\command"))
        {
            Console.WriteLine("Command written: " + command?.GetValue(""));
        }

        CustomProtocol.UnregisterUrlProtocol(protocol, exePath);
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(protocol))
        {
            Console.WriteLine("Key gone after UnregisterUrlProtocol: " + (key == null));
        }

        Console.WriteLine(CustomProtocol.DebugLog);
        return 0;
    }
}
