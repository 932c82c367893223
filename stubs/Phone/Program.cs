// The phone stand-in (the Android/iOS platform projects are missing): a console program that starts
// the app in the environment named on its command line and takes the user's commands from standard input.
using System;
using GALNONIX.Mobile.Shared;

namespace TorbeMex.Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !Enum.TryParse(args[0], true, out EnvironmentType environment))
            {
                Console.Error.WriteLine("usage: TorbeMex.Phone Mock|Dev [app version]   (then type: " + Phone.Commands + ")");
                return 2;
            }
            if (args.Length > 1)
            {
                PhoneAppInfo.Version = args[1];
            }

            var phone = Phone.Start(environment);
            Console.Write(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.Write(phone.Do(line));
            }
            return 0;
        }
    }
}
