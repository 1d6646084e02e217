/*
 * Reads a change range from the console, loads tab-separated quotes from Process.txt, and prints
 * those priced between 100 and 300 with volume at least 1000: first those whose change lies inside
 * the range, then those inside its negated mirror, each sorted by descending volume. Every loop
 * pass builds a fresh Program, so Dump starts empty and the file is reread after a key press.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Processing
{
    class Program
    {
        public List<Quote> Dump = new List<Quote>();
        public double _start = .9;
        public double _end = 5;
        static void Main()
        {
            while (true)
            {
                Program ob = new Program();

                try
                {
                    // If either line fails to convert, both bounds revert to the defaults,
                    // discarding a valid first value.
                    ob._start = Convert.ToDouble(Console.ReadLine());
                    ob._end = Convert.ToDouble(Console.ReadLine());
                }
                catch(Exception)
                {
                    ob._start = .9;
                    ob._end = 5;
                }

                using StreamReader readFile = File.OpenText("Process.txt");

                string getLine;

                while((getLine = readFile.ReadLine()) != null)
                {
                    // Columns 0, 3, 5 and 7 hold name, price, change and volume; commas are
                    // stripped so "12,345" parses as 12345.
                    string[] dataChunks = getLine.Split('\t');
                    ob.Dump.Add(new Quote()
                    {
                        _name = dataChunks[0],
                        _price = Convert.ToDouble(dataChunks[3]),
                        _change = Convert.ToDouble(dataChunks[5]),
                        _volume = Convert.ToInt32(dataChunks[7].Replace(",", ""))
                    });
                }

                List<Quote> PopularLow = ob.Dump.Where(o => o._price > 100 && o._price < 300 && o._change >= ob._start && o._change <= ob._end
                                                               && o._volume >= 1000).OrderByDescending(i => i._volume).ToList();
                foreach (var quote in PopularLow)
                {
                    // Name, change and volume are padded to fixed widths so the rows line up in
                    // columns.
                    Console.WriteLine((quote._name.PadRight(13) + quote._change.ToString().PadRight(7)
                                        + quote._volume.ToString().PadRight(10)) +quote._price);
                }

                Console.WriteLine("--------------------------------------------");


                // With the defaults .9 and 5, this keeps changes from -5 to -0.9 inclusive.
                List<Quote> UnPopularLow = ob.Dump.Where(o => o._price > 100 && o._price < 300 && o._change <= -ob._start && o._change >= -ob._end
                                                               && o._volume >= 1000).OrderByDescending(i => i._volume).ToList();
                foreach (var quote in UnPopularLow)
                {
                    Console.WriteLine((quote._name.PadRight(13) + quote._change.ToString().PadRight(7)
                                        + quote._volume.ToString().PadRight(10)) + quote._price);
                }
                Console.ReadKey();
                Console.Clear();
            }
        }

    }
}
