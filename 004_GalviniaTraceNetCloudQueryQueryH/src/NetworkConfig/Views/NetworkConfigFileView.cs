/*
 * Immutable result carrying the zip's file name and complete bytes, as produced by the network
 * config query handler.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Views
{
    public class NetworkConfigFileView
    {
        public NetworkConfigFileView(string fileName, byte[] fileContents)
        {
	        FileName = fileName;
	        FileContents = fileContents;
        }

        public string FileName { get; }

        public byte[] FileContents { get; }
    }
}
