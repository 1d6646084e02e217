/*
 * Runs the built Processing program as a child process against a Process.txt of tab-separated
 * quote rows and checks what it prints. Each test builds rows with Row, types two bounds on
 * standard input and compares the output, and the last test drives repeated start-overs through a
 * pseudo-terminal, counting screen clears.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Processing.Tests
{
    public class ProgramTests
    {
        // Runs Processing.dll in a fresh folder holding the given Process.txt, with the typed bounds on
        // its standard input, and returns what it printed. With input redirected the program stops at
        // Console.ReadKey after both lists.
        static string Run(string quotes, string typed)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "Process.txt"), quotes);
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Processing.dll"))
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using var process = Process.Start(start)!;
            process.StandardInput.Write(typed);
            process.StandardInput.Close();
            // Reading output to its end before WaitForExit keeps the child from blocking on a full
            // output pipe.
            string printed = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Directory.Delete(dir, true);
            return printed;
        }

        /// <summary>
        /// Only the fourth, sixth and eighth fields (price, change, volume) vary between rows, and
        /// volumes may carry thousands commas such as "1,500".
        /// </summary>
        static string Row(string name, string price, string change, string volume) =>
            $"{name}\tCo\tX\t{price}\t0\t{change}\t0%\t{volume}\n";

        [Fact]
        public void TypedRangeListsGainersThenLosersByVolume()
        {
            // With bounds 1 and 3, EDGE100 and EDGE300 sit on the price edges, THIN has volume
            // 999, OUT has change 3.5 and UP has change -0.5, so all five must be absent, while
            // LOW at exactly 1000 and DOWN at -3 stay.
            string quotes = Row("EDGE100", "100", "2", "5000") + Row("EDGE300", "300", "2", "5000")
                + Row("THIN", "150", "2", "999") + Row("LOW", "150", "1", "1000") + Row("HIGH", "150", "3", "1,500")
                + Row("BIG", "299.5", "2", "2,000,000") + Row("OUT", "150", "3.5", "5000")
                + Row("DOWN", "101", "-3", "4000") + Row("SLIP", "200", "-1", "7,000") + Row("UP", "200", "-0.5", "9000");

            // Each list is expected sorted by volume, largest first, with commas dropped from the
            // printed volumes.
            Assert.Equal(
                "BIG          2      2000000   299.5\n" +
                "HIGH         3      1500      150\n" +
                "LOW          1      1000      150\n" +
                "--------------------------------------------\n" +
                "SLIP         -1     7000      200\n" +
                "DOWN         -3     4000      101\n",
                Run(quotes, "1\n3\n"));
        }

        [Fact]
        public void NonNumberBoundFallsBackToDefaultRange()
        {
            // The expected output keeps GAIN at 4 although 3 was typed, so the fallback replaces
            // both bounds, and TINY at 0.5 falls outside it.
            string quotes = Row("GAIN", "150", "4", "5000") + Row("LOSE", "150", "-4", "5000") + Row("TINY", "150", "0.5", "5000");

            Assert.Equal(
                "GAIN         4      5000      150\n" +
                "--------------------------------------------\n" +
                "LOSE         -4     5000      150\n",
                Run(quotes, "abc\n3\n"));
        }

        // Start over needs a terminal: script lends the program one, with a stack small enough that
        // passes which grew it would overflow long before the last pass typed here.
        [Fact]
        public void KeyPressClearsAndStartsOverReadingTheFileAfresh()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(dir, "Process.txt");
            File.WriteAllText(file, Row("OLD", "150", "2", "5000"));
            string dll = Path.Combine(AppContext.BaseDirectory, "Processing.dll");
            // script gives the program a terminal and sends its typescript to /dev/null, and
            // ulimit -s 256 caps the stack in kilobytes.
            var start = new ProcessStartInfo("script", ["-qc", $"ulimit -s 256; TERM=xterm exec dotnet '{dll}'", "/dev/null"])
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using var process = Process.Start(start)!;
            process.StandardInput.Write("1\n3\n");
            // Waiting for the first list makes sure the old file was read before it is rewritten.
            while (!process.StandardOutput.ReadLine()!.StartsWith("OLD")) { }
            File.WriteAllText(file, Row("NEW", "150", "2", "5000"));
            // Each x is the key press that starts over, followed by the bounds for the next pass.
            for (int i = 0; i < 1000; i++) process.StandardInput.Write("x1\n3\n");
            process.StandardInput.Flush();
            int clears = 0, passes = 0;
            string line;
            // Stopping at 1000 NEW lines avoids waiting for output that does not end, and null
            // means output closed early.
            while (passes < 1000 && (line = process.StandardOutput.ReadLine()) != null)
            {
                clears += line.Contains("\u001b[2J") ? 1 : 0;
                passes += line.StartsWith("NEW") ? 1 : 0;
            }
            // Kill takes the whole tree, since the program sits waiting for a key.
            process.Kill(true);
            Directory.Delete(dir, true);
            Assert.Equal((1000, 1000), (clears, passes));
        }
    }
}
