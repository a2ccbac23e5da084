using System;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    /// <summary>
    /// Provides utility methods for file operations.
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// Converts binary data to a base64 string with a specified format.
        /// </summary>
        /// <param name="source">The binary source data.</param>
        /// <param name="format">The format string for the base64 string.</param>
        /// <returns>The formatted base64 string.</returns>
        public static string GetSourceFromBinary(byte[] source, string format)
        {
            // A null source throws, and an empty array gives an empty base64 string.
            var imageBase64 = Convert.ToBase64String(source);

            // The format must contain a {0} placeholder for the base64 text, for example
            // "data:image/png;base64,{0}".
            return string.Format(format, imageBase64);
        }
    }
}
