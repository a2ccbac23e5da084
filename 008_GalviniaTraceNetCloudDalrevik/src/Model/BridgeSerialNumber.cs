/*
 * Wraps a bridge serial number that is normalised to eight characters, checked as hexadecimal, and
 * converts implicitly to and from string.
 */
using System;
using System.Globalization;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Exceptions;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

public class BridgeSerialNumber
{
    private readonly StringNotNull _serialNumber;

    public BridgeSerialNumber(StringNotNull serialNumber)
    {
        var serial = serialNumber.ToString();
        // Longer input is cut to its first eight characters and shorter input is left-padded with
        // zeros: "1a2b" becomes "00001a2b" and "0012abcd99" becomes "0012abcd".
        _serialNumber = serial[..Math.Min(serial.Length, 8)].PadLeft(8, '0');
        // Any non-hex character throws TraceNetCloudException. The message shows the input before
        // it was cut or padded.
        var parsed = int.TryParse(_serialNumber, NumberStyles.HexNumber, null, out _);
        if (!parsed) throw new TraceNetCloudException($"Invalid serial number: {serialNumber}");
    }

    public override string ToString()
    {
        return _serialNumber;
    }

    public static implicit operator BridgeSerialNumber(string value)
    {
        return new BridgeSerialNumber(value);
    }

    public static implicit operator string(BridgeSerialNumber value)
    {
        return value._serialNumber;
    }
}
