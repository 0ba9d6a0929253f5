// The player: starts the game (or, with "timetest URL", the time-check scene), runs 30 frames a second of real
// time and reads the player's commands from standard input until it ends.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        bool timeTest = args.Length > 0 && args[0] == "timetest";
        if (timeTest && args.Length > 1) Scenes.timeServerUrl = args[1];
        Host.start(timeTest ? "timetest" : "main");
        Host.step(); // Start runs before the first command

        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        long frame = 0;
        int moment = 30;
        string command;
        while (moment > 0)
        {
            if (!Host.busy)
            {
                if (lines.TryTake(out command))
                {
                    string output = Host.execute(command).TrimEnd();
                    if (output != "") Console.WriteLine(output);
                }
                else if (lines.IsCompleted) moment--;
            }
            Host.step();
            frame++;
            long wait = frame * 1000 / 30 - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }
}
