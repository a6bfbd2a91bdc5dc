// Stand-in for the service that reads Bruker raw data through the instrument vendor's library: it reads the
// stand-in text format instead, one scan a line: <retention time> <ms level> <m/z>:<intensity> ...
namespace BrukerFolderReaderService
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public static class Program
    {
        public static int Main(string[] args)
        {
            // Arguments: the data file, then the calibration parameters in base64.
            var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(args[1])));
            var version = reader.ReadInt32();
            if (version != 1)
            {
                Console.Error.WriteLine("Unknown calibration parameters version {0}", version);
                return 1;
            }

            var calibrate = reader.ReadBoolean();
            var intensityCutoff = reader.ReadDouble();
            var mzWindow = reader.ReadDouble();
            var calibrationMz1 = reader.ReadDouble();
            var calibrationMz2 = reader.ReadDouble();
            var calibrationCharge1 = reader.ReadInt32();
            var calibrationCharge2 = reader.ReadInt32();

            var scans = new List<string>();
            var corrected = 0;
            foreach (var line in File.ReadLines(args[0]).Where(l => l.Trim().Length > 0))
            {
                var fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                var peaks = fields.Skip(2).Select(p => p.Split(':').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
                var factor = calibrate ? LockMassFactor(peaks, calibrationMz1, mzWindow, intensityCutoff) ?? LockMassFactor(peaks, calibrationMz2, mzWindow, intensityCutoff) : null;
                if (factor.HasValue)
                {
                    corrected++;
                }

                scans.Add(fields[0] + " " + fields[1] + string.Concat(peaks.Select(p => string.Format(CultureInfo.InvariantCulture, " {0}:{1}", p[0] * (factor ?? 1), p[1]))));
            }

            var details = new XElement(
                "ConversionDetails",
                new XAttribute("DataFile", args[0]),
                new XAttribute("Calibrate", calibrate),
                new XAttribute("IntensityCutoff", intensityCutoff),
                new XAttribute("MzWindow", mzWindow),
                new XAttribute("CalibrationMz1", calibrationMz1),
                new XAttribute("CalibrationMz2", calibrationMz2),
                new XAttribute("CalibrationCharge1", calibrationCharge1),
                new XAttribute("CalibrationCharge2", calibrationCharge2),
                new XAttribute("ScansRead", scans.Count),
                new XAttribute("ScansCorrected", corrected));
            Console.WriteLine(details.ToString(SaveOptions.DisableFormatting));
            scans.ForEach(Console.WriteLine);
            return 0;
        }

        // The most intense peak near the calibrant, at or above the cutoff, gives the factor calibrant/observed.
        private static double? LockMassFactor(List<double[]> peaks, double calibrantMz, double mzWindow, double intensityCutoff)
        {
            var peak = peaks.Where(p => Math.Abs(p[0] - calibrantMz) <= mzWindow && p[1] >= intensityCutoff).OrderByDescending(p => p[1]).FirstOrDefault();
            return peak == null ? (double?)null : calibrantMz / peak[0];
        }
    }
}
