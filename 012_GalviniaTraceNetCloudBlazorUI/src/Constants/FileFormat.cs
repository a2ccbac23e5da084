/*
 * Format strings that wrap base64 text in a data URI. string.Format(ImagePng, "AAA") gives
 * data:image/png;base64,AAA.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Constants;

public static class FileFormat
{
    public const string ApplicationPdf = "data:application/pdf;base64,{0}";
    public const string ImagePng = "data:image/png;base64,{0}";
}
