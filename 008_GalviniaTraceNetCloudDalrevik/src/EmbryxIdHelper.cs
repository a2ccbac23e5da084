/*
 * Builds, validates and rewrites 16-character hexadecimal external IDs laid out as an 8-digit
 * serial, 2-digit context, 1-digit sensor index, 1-digit port, 2-digit address and 2-digit circuit
 * channel. The Get methods check the ID with ValidateExternalId first, then slice or rebuild the
 * string at those fixed offsets. GetObjectGroup hands the fields to EmbryxId to pick a category.
 * The extension methods test the shape of a whole ID: an all-zero tail, high bits or a prefix.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Dalrevik
{
    public static class EmbryxIdHelper
    {
        /// <summary>
        /// The device type's name must match a Contexts member name or Enum.Parse throws, and the
        /// port digit is always 1. The hex widths are minimums, so a value that needs more digits
        /// lengthens the ID. Example: serial "0012abcd", sensorIndex 0, address 5 and
        /// circuitChannel 12 give "0012abcd" + context + "0105" + "0c".
        /// </summary>
        public static string CreateExternalId(string serialNumber, DeviceType deviceType, int sensorIndex, int address, int circuitChannel)
        {
            var deviceContext = Enum.Parse<EmbryxEnums.Contexts>(deviceType.ToString());
            var port = 1;
            var externalId = $"{serialNumber}{(int) deviceContext:x2}{sensorIndex:x1}{port:x1}{address:x2}{circuitChannel:x2}";
            return externalId;
        }

        public static string GetSerialNumber(string externalId)
        {
            ValidateExternalId(externalId);
            return externalId[..8];
        }

        /// <summary>
        /// Keeps the first 14 characters and appends the channel as two lowercase hex digits, so
        /// channel 3 turns a tail of "0c" into "03". The ID is not validated.
        /// </summary>
        public static string SetCircuitChannel(this string externalId, int circuitChannel)
        {
            return $"{externalId[..14]}{circuitChannel:x2}";
        }

        public static string GetCircuitExternalId(string externalId)
        {
            ValidateExternalId(externalId);

            if (externalId.IsNetworkDeviceId())
            {
                throw new ArgumentException($"Cannot get Circuit ID from Network Device ID ({externalId})");
            }

            // Index 10 is the sensor-index digit in this layout.
            return externalId.ReplaceCharAtIndex('0', 10);
        }

        public static string GetNetworkDeviceExternalId(string externalId)
        {
            ValidateExternalId(externalId);
            // Keeps the serial and zero-fills the other eight characters, the same ID that
            // EmbryxId.ToBonefishId builds.
            return externalId[..8].PadRight(16, '0');
        }

        public static string GetDtmExternalId(string externalId, DeviceType deviceType, int address)
        {
            ValidateExternalId(externalId);
            var serialNumber = GetSerialNumber(externalId);
            var dtmExternalId = CreateExternalId(serialNumber, deviceType, 0, address, 0);

            return dtmExternalId;
        }

        public static string GetDtmRtdExternalId(string externalId, int sensorIndex, int rtdChannel)
        {
            ValidateExternalId(externalId);
            // Swaps the sensor digit using hex ToString, so indexes above 15 add a digit and
            // shift the rest of the ID.
            var replaced = externalId.Remove(10, 1).Insert(10, sensorIndex.ToString("x1")).Remove(14);
            return $"{replaced}{rtdChannel:x2}";
        }

        /// <summary>
        /// Null, empty and the all-zero ID count as "system" before validation. Otherwise a
        /// non-zero sensor digit wins over a non-zero circuit channel, so "0012abcd0a31050c" is
        /// "sensors".
        /// </summary>
        public static string GetObjectGroup(string externalId)
        {
            if (string.IsNullOrEmpty(externalId) || externalId == "0000000000000000")
                return "system";
            
            ValidateExternalId(externalId);
            
            var eid = new EmbryxId(externalId);

            if (eid.SensorIndex.Any(c => c != '0'))
            {
                return "sensors";
            }

            if (eid.CircuitChannel.Any(c => c != '0'))
            {
                return "circuits";
            }

            return "devices";
        }
        
        private static void ValidateExternalId(string externalId)
        {
            // Accepts exactly 16 hex digits in either case. The hex specifier reads them as a
            // two's-complement long, so IDs starting with 8–f still pass.
            if (string.IsNullOrWhiteSpace(externalId) || externalId.Length != 16 || !long.TryParse(externalId, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _))
                throw new ArgumentException("Invalid External ID: " + externalId);
        }

        private static bool IsNetworkDeviceId(this string externalId)
        {
            return externalId[8..16].Equals("00000000");
        }

        public static bool IsDuoBridgeId(this string externalId)
        {
            // Any string that does not parse as a ulong, such as non-hex text or a value too
            // large, returns false.
            bool success = ulong.TryParse(externalId, NumberStyles.HexNumber, default, out ulong deviceId);
            if (!success)
            {
                return false;
            }
            
            // Shift binds tighter than &, so this keeps bits 55–63, the top nine bits.
            var embededProductId = deviceId >> 55 & 0x1FF;
            const ulong DuoBridgeProductId = 3;
            return embededProductId == DuoBridgeProductId;
        }

        public static bool IsVirtualBridgeId(this string externalId)
        {
            return externalId[..2].ToLower().Equals("7f");
        }
        
        private static bool IsCircuitId(this string externalId)
        {
            return !externalId.IsNetworkDeviceId() && externalId[11] == '0';
        }
    }
}
