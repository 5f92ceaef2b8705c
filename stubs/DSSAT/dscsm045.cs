// Stand-in for dscsm045.exe, the crop model, which can't be had here. It simulates no crop.
// Called as "dscsm045.exe N <name>.V45" in Filex, it reads the experiment files listed under
// @FILEX in that batch file (the file name from each path, the file in the working folder) and,
// for each, writes NYERS rows to Summary.out, all the years of a unit before the next unit,
// flushed row by row. WSTA and SOIL_ID come from the *FIELDS line, the dates from the start and
// planting dates year by year; every other value is computed from the experiment and the year.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

class Dscsm045
{
    static readonly string[] Amounts = { "DWAP", "CWAM", "HWAM", "HWAH", "BWAH", "PWAM", "HWUM",
        "H#AM", "H#UM", "HIAM", "LAIX", "IR#M", "IRCM", "PRCM", "ETCM", "EPCM", "ESCM", "ROCM",
        "DRCM", "SWXM", "NI#M", "NICM", "NFXM", "NUCM", "NLCM", "NIAM", "CNAM", "GNAM", "PI#M",
        "PICM", "PUPC", "SPAM", "KI#M", "KICM", "KUPC", "SKAM", "RECM", "ONTAM", "ONAM", "OPTAM",
        "OPAM", "OCTAM", "OCAM", "DMPPM", "DMPEM", "DMPTM", "YPPM", "YPEM", "YPTM" };

    static int Main(string[] args)
    {
        if (args.Length != 2 || args[0] != "N")
        {
            Console.Error.WriteLine("usage: dscsm045.exe N <batch file>.V45");
            return 1;
        }
        string[] batch = File.ReadAllLines(args[1]);
        int filex = Array.FindIndex(batch, l => l.StartsWith("@FILEX"));
        using (StreamWriter sw = new StreamWriter("Summary.out"))
        {
            sw.WriteLine("*SUMMARY : " + args[1]);
            sw.WriteLine();
            sw.WriteLine("!IDENTIFIERS SITE INFORMATION..... DATES.......................................... DRY WEIGHT, YIELD AND YIELD COMPONENTS...");
            string head = "@   RUNNO WSTA.... SOIL_ID...";
            foreach (string d in new string[] { "SDAT", "PDAT", "ADAT", "MDAT", "HDAT" })
            {
                head += d.PadLeft(8);
            }
            foreach (string a in Amounts)
            {
                head += a.PadLeft(8);
            }
            sw.WriteLine(head);
            sw.Flush();
            int run = 0;
            for (int i = filex + 1; i >= 1 && i < batch.Length; i++)
            {
                Match m = Regex.Match(batch[i], @"^(.*?)\s+\d+\s+\d+\s+\d+\s+\d+\s+\d+\s*$");
                if (!m.Success)
                {
                    continue;
                }
                string[] path = m.Groups[1].Value.Trim().Split('\\', '/');
                string[] exp = File.ReadAllLines(path[path.Length - 1]);
                string[] field = Regex.Split(DataLine(exp, "*FIELDS").Trim(), @"\s+");
                string general = DataLine(exp, "*SIMULATION CONTROLS");
                int years = Convert.ToInt32(general.Substring(15, 5));
                DateTime start = Date(general.Substring(32, 6).Trim());
                DateTime plant = Date(DataLine(exp, "*PLANTING DETAILS").Substring(3, 5));
                string wsta = field[2];
                string soil = field[field.Length - 1];
                int seed = plant.DayOfYear;
                foreach (char c in wsta + soil)
                {
                    seed = seed * 7 + c;
                }
                seed &= 0xFFFF;
                for (int y = 0; y < years; y++)
                {
                    int k = (seed + 11 * y) % 20;
                    DateTime pdat = plant.AddYears(y);
                    string row = (++run).ToString().PadLeft(9) + " " + wsta.PadRight(8) + " " + soil.PadRight(10);
                    foreach (DateTime d in new DateTime[] { start.AddYears(y), pdat, pdat.AddDays(60 + k), pdat.AddDays(110 + k), pdat.AddDays(110 + k) })
                    {
                        row += (d.Year * 1000 + d.DayOfYear).ToString().PadLeft(8);
                    }
                    for (int a = 0; a < Amounts.Length; a++)
                    {
                        row += ((seed * (a + 7) + (y + 1) * (31 * a + 17) * (k + 1)) % 5000).ToString().PadLeft(8);
                    }
                    sw.WriteLine(row);
                    sw.Flush();
                    Thread.Sleep(30);
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// The first line under the @ line that follows the section header.
    /// </summary>
    static string DataLine(string[] exp, string section)
    {
        int i = Array.IndexOf(exp, section) + 1;
        while (!exp[i].StartsWith("@"))
        {
            i++;
        }
        return exp[i + 1];
    }

    /// <summary>
    /// A yyddd date of the experiment file.
    /// </summary>
    static DateTime Date(string yyddd)
    {
        int yy = Convert.ToInt32(yyddd.Substring(0, 2));
        return new DateTime(yy < 50 ? 2000 + yy : 1900 + yy, 1, 1).AddDays(Convert.ToInt32(yyddd.Substring(2, 3)) - 1);
    }
}
