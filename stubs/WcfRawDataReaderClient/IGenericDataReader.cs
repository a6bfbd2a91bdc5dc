// Stand-in for the host's shared reader-client library: the contracts the host calls on an import plug-in.
namespace WcfRawDataReaderClient
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml.Linq;

    public interface IGenericDataReader
    {
        IDisposable CreateReader(string fileName, byte[] parameters);

        IEnumerable<Stream> Streams(string fileName);

        IDictionary<string, object> ReadNextScan(IDisposable reader);

        IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data);

        IDictionary<string, object> PostProcessMsmsMethods(IDisposable reader, IDictionary<string, object> data);

        XElement GetConversionDetails(IDisposable reader);
    }

    public interface ILcmsDataReader : IGenericDataReader
    {
        IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent);
    }

    public interface IMetabolomicsDataReader : IGenericDataReader
    {
        IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent);
    }
}
