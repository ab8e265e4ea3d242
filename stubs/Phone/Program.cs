// Phone stand-in (the host's part): starts ZALROZA as the phone would, prints its screen, then
// reads one command a line from standard input and prints the screen again after each.
using System;

namespace ZALROZA.Phone
{
    static class Program
    {
        static int Main()
        {
            var phone = new Phone();
            phone.Start();
            Console.WriteLine(phone.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    phone.Command(line);
                }
                catch (PhoneException ex)
                {
                    Console.WriteLine("! " + ex.Message);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("THE APP STOPPED: " + ex);
                    return 1;
                }
                Console.WriteLine(phone.Show());
            }
            return 0;
        }
    }
}
