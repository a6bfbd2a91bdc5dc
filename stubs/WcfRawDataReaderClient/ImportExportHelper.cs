// Stand-in for the host library's helper that describes one sample for the host to import.
namespace WcfRawDataReaderClient
{
    using System.Collections.Generic;
    using System.IO;

    public static class ImportExportHelper
    {
        public const string FileNameKey = "FileName";

        public const string ImportNameKey = "ImportName";

        public const string ParametersKey = "Parameters";

        public static IDictionary<string, object> ImportedFile(string fileName, string suffix, byte[] parameters)
        {
            return new Dictionary<string, object>
            {
                { FileNameKey, fileName },
                { ImportNameKey, Path.GetFileName(fileName) + suffix },
                { ParametersKey, parameters }
            };
        }
    }
}
