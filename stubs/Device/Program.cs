// The phone stand-in's console: it starts the app on the device (Android.Device.Phone), then
// runs one command a line from standard input and prints the screen after each. The phone keeps
// its data in the folder given as the first argument (default: device-data).
using System;
using System.IO;
using Android.Device;

class Program
{
    static void Main(string[] args)
    {
        var phone = new Phone(Path.GetFullPath(args.Length > 0 ? args[0] : "device-data"), typeof(Drevo.DrevoApp).Assembly);
        string line = "launch";
        do
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Console.Write(phone.Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
                Console.WriteLine(e.StackTrace?.Split('\n')[0]);
            }
        }
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit");
    }
}
