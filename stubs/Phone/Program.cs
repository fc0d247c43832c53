// Stand-in for the phone: reads taps from standard input and shows each screen as text.
using System;
using System.Threading;

namespace Phone
{
    static class Program
    {
        static void Main()
        {
            var phone = new Phone();
            Console.Write(phone.Screen());
            var fingers = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    // One input at a time: the next line waits until this screen is shown.
                    phone.Loop.Send(_ => { phone.Input(line); Console.Write(phone.Screen()); }, null);
                }
                phone.Loop.Post(_ => phone.Quit(), null);
            }) { IsBackground = true };
            fingers.Start();
            phone.Loop.Run(long.MaxValue);
        }
    }
}
