// Stand-in for the host library's client that runs a reading service as a child process and takes its scans.
namespace WcfRawDataReaderClient
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class ApplicationSideReader : IDisposable
    {
        private readonly Process process;

        private readonly XElement conversionDetails;

        public ApplicationSideReader(string dataFile, byte[] parameters, FileSystemInfo servicePath)
        {
            if (!servicePath.Exists)
            {
                throw new FileNotFoundException("Cannot find the reading service", servicePath.FullName);
            }

            // Mono starts a managed executable through the runtime by itself.
            process = Process.Start(new ProcessStartInfo(servicePath.FullName, string.Format("\"{0}\" {1}", dataFile, Convert.ToBase64String(parameters)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });

            // The service writes the conversion details first; no line means it refused the request.
            var details = process.StandardOutput.ReadLine();
            if (details == null)
            {
                throw new InvalidOperationException(process.StandardError.ReadToEnd());
            }

            conversionDetails = XElement.Parse(details);
        }

        public static string ExtraComponentPath(string component)
        {
            return component;
        }

        public IDictionary<string, object> TryReadNext()
        {
            var line = process.StandardOutput.ReadLine();
            if (line == null)
            {
                return null;
            }

            var fields = line.Split(' ');
            var peaks = fields.Skip(2).Select(p => p.Split(':')).ToList();
            return new Dictionary<string, object>
            {
                { "RetentionTime", double.Parse(fields[0], CultureInfo.InvariantCulture) },
                { "MsLevel", int.Parse(fields[1], CultureInfo.InvariantCulture) },
                { "Mz", peaks.Select(p => double.Parse(p[0], CultureInfo.InvariantCulture)).ToArray() },
                { "Intensity", peaks.Select(p => double.Parse(p[1], CultureInfo.InvariantCulture)).ToArray() }
            };
        }

        public XElement GetConversionDetails()
        {
            return conversionDetails;
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
            catch (Win32Exception)
            {
                // The service ended between the check and the kill.
            }

            process.Dispose();
        }
    }
}
