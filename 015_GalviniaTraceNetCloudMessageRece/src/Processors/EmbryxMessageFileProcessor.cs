/*
 * Serializes an Embryx message to JSON, puts a blank line before it, and hands the text to the log
 * helper's message repository. A named mutex makes the writes take turns, and failures are logged
 * instead of thrown, so message processing goes on.
 */
using System;
using System.Text;
using System.Text.Json;
using System.IO;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using System.Threading;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public class EmbryxMessageFileProcessor : IEmbryxMessageFileProcessor
    {
        /// <summary>
        /// The mutex is named, so any process on the machine that opens the same name shares it,
        /// not just the threads in this one.
        /// </summary>
        private static readonly Mutex _mutex = new Mutex(false, "MyMessageFileMutex");
        private readonly ILogHelper _logHelper;
        public EmbryxMessageFileProcessor(ILogHelper logHelper)
        {
            _logHelper = logHelper;
        }

        public void LogMessage(EmbryxMessage message)
        {
            _mutex.WaitOne();
            try
            {
                var sb = new StringBuilder();
                var swt = new StringWriter(sb);
                swt.WriteLine("");
                swt.WriteLine(JsonSerializer.Serialize(message));

                _logHelper.LogMessageRepository(sb.ToString());
            }
            catch (Exception e)
            {
                _logHelper.LogException("Error occurred while audit", e);
            }
            finally
            {
                // The mutex is released in finally, so a failed serialization or log write never
                // leaves it held.
                _mutex.ReleaseMutex();
            }
        }
    }
}
