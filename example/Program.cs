// Does the LC-MS analysis host's part: loads the plug-in through MEF and reads each sample that its wizard imports.
namespace HostExample
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.IO;
    using System.Linq;
    using WcfRawDataReaderClient;

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Only a first argument of exactly "metabolomics" picks the metabolomics contract; any
            // other argument, or none, picks the LC-MS one.
            var metabolomics = args.Length > 0 && args[0] == "metabolomics";
            // The two contract names differ only in the middle part chosen above.
            var contract = "Nonlinear.Rothbury." + (metabolomics ? "Metabolomics" : "Lcms") + ".MsDataImportCreateJobMethod";
            // The catalog holds only the plug-in assembly beside the executable, so only its
            // exports are found.
            var catalog = new AssemblyCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrukerFolderReaderClient.dll"));
            // Single throws unless exactly one export matches the contract.
            var export = new CompositionContainer(catalog).GetExports<object, IDictionary<string, object>>(contract).Single();
            // The export's metadata needs Name and MethodIdentifier keys, or the lookup throws
            // KeyNotFoundException.
            Console.WriteLine("{0} ({1})", export.Metadata["Name"], export.Metadata["MethodIdentifier"]);

            // The same object is cast again below to the LC-MS or metabolomics interface picked
            // above.
            var reader = (IGenericDataReader)export.Value;
            // ToList enumerates OpenFiles' result once, so the Count check at the end does not
            // enumerate it again.
            var imports = (metabolomics ? ((IMetabolomicsDataReader)reader).OpenFiles(null) : ((ILcmsDataReader)reader).OpenFiles(null)).ToList();
            foreach (var import in imports)
            {
                var sample = (string)import[ImportExportHelper.FileNameKey];
                Console.WriteLine("Import {0}", import[ImportExportHelper.ImportNameKey]);
                // The parameter bytes from the import go back unchanged to CreateReader, and the
                // using disposes the reader after its scans and details are read.
                using (var scans = reader.CreateReader(sample, (byte[])import[ImportExportHelper.ParametersKey]))
                {
                    IDictionary<string, object> scan;
                    while ((scan = reader.ReadNextScan(scans)) != null)
                    {
                        // MS1 scans go to PostProcessMSMethods and every other level to
                        // PostProcessMsmsMethods; the dictionary returned replaces the scan.
                        scan = (int)scan["MsLevel"] == 1 ? reader.PostProcessMSMethods(scans, scan) : reader.PostProcessMsmsMethods(scans, scan);
                        var mz = (double[])scan["Mz"];
                        var intensity = ((double[])scan["Intensity"]).ToList();
                        // The base peak is the m/z at the first highest intensity, e.g. Mz [500,
                        // 700] with Intensity [1000, 50] gives 500.0000; an empty scan prints "-"
                        // because Max throws on an empty list.
                        var basePeak = mz.Length == 0 ? "-" : mz[intensity.IndexOf(intensity.Max())].ToString("0.0000");
                        Console.WriteLine("  RT {0} MS{1}: {2} peaks, base peak m/z {3}", scan["RetentionTime"], scan["MsLevel"], mz.Length, basePeak);
                    }

                    // Read after the last scan, while the reader is still open.
                    Console.WriteLine("  {0}", reader.GetConversionDetails(scans));
                }

                foreach (var stream in reader.Streams(sample))
                {
                    using (stream)
                    {
                        // The cast throws InvalidCastException for a stream that is not a
                        // FileStream.
                        Console.WriteLine("  {0}: {1} bytes", ((FileStream)stream).Name, stream.Length);
                    }
                }
            }

            // Zero imports when the wizard is cancelled or no sample is checked.
            if (imports.Count == 0)
            {
                Console.WriteLine("Nothing was imported.");
            }
        }
    }
}
