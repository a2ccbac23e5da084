/*
 * Splits a 16-hex-digit external ID into serial, context, sensor index, port, address and circuit
 * channel, and derives related IDs by rebuilding the string with fields changed. A non-zero sensor
 * digit marks a sensor. Otherwise a non-zero channel marks a circuit, an all-zero tail a network
 * device, and anything else a controller. ParentId climbs that chain. Every transform returns a
 * new instance.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Dalrevik.Model
{
    public class EmbryxId : IComparable<EmbryxId>
    {
        public EmbryxId(string externalId)
        {
            // Null or empty input becomes the all-zero ID, which classifies as a network device
            // and gateway.
            if (string.IsNullOrEmpty(externalId))
            {
                externalId = "0000000000000000";
            }

            // Split keeps the captured groups and drops the empty text around the match. Input
            // with no 16-hex-digit run yields one part, and reading matches[1] then throws
            // IndexOutOfRangeException. Letter case is kept as given.
            Regex regex = new("([0-9a-fA-F]{8})([0-9a-fA-F]{2})([0-9a-fA-F]{1})([0-9a-fA-F]{1})([0-9a-fA-F]{2})([0-9a-fA-F]{2})");
            var matches = regex.Split(externalId).Where(o => !string.IsNullOrWhiteSpace(o)).ToArray();

            SerialNumber = matches[0];
            ContextId = matches[1];
            SensorIndex = matches[2];
            Port = matches[3];
            Address = matches[4];
            CircuitChannel = matches[5];
        }

        public string ExternalId => ToString();
        
        /// <summary>
        /// The length attributes are metadata; the constructor does not check them.
        /// </summary>
        [MinLength(8)] [MaxLength(8)] public string SerialNumber { get; }
        [MinLength(2)] [MaxLength(2)] public string ContextId { get; }
        [MinLength(1)] [MaxLength(1)] public string SensorIndex { get; }
        [MinLength(1)] [MaxLength(1)] public string Port { get; }
        [MinLength(2)] [MaxLength(2)] public string Address { get; }
        [MinLength(2)] [MaxLength(2)] public string CircuitChannel { get; }

        public string NodeAddress
        {
            get
            {
                // Keeps the low 24 bits of the serial and sets bit 23. Serial "0012abcd" gives
                // 0x12abcd | 0x800000 = "0092abcd", so the top byte is always "00".
                var nodeAddress = int.Parse(this.ExternalId[..8], NumberStyles.AllowHexSpecifier);
                nodeAddress &= 0xFFFFFF;
                nodeAddress |= 0x800000;
                return nodeAddress.ToString("x8");
            }
        }

        /// <summary>
        /// Same precedence as the helper's GetObjectGroup, but with no "system" case and no
        /// validation; null becomes the all-zero ID and returns "devices".
        /// </summary>
        public static string GetObjectGroup(string externalId)
        {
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

        public bool IsSensor()
        {
            return SensorIndex.Any(c => c != '0');
        }

        public bool IsCircuit()
        {
            return IsSensor() ? false : CircuitChannel.Any(c => c != '0');
        }

        public bool IsController()
        {
            // True only when sensor and channel are zero but context, port or address is non-zero;
            // a non-zero port alone makes a controller.
            return !IsNetworkDevice() && !IsCircuit() && !IsSensor();
        }

        public bool IsNetworkDevice()
        {
            return ExternalId[8..] == "00000000";
        }

        public bool IsGateway()
        {
            return IsNetworkDevice() && ExternalId[..8] == "00000000";
        }

        /// <summary>
        /// A sensor loses its sensor digit but keeps its channel: "0012abcd0a31050c" becomes
        /// "0012abcd0a01050c". A circuit returns an equal copy, and controllers and network devices
        /// throw.
        /// </summary>
        public EmbryxId ToCircuitId()
        {
            if (IsSensor())
            {
                return new EmbryxId($"{SerialNumber}{ContextId}0{Port}{Address}{CircuitChannel}");
            }

            if (IsCircuit())
            {
                return new EmbryxId(this.ExternalId);
            }

            throw new InvalidOperationException("Can't convert EmbryxId of a Device to a Circuit ID");
        }

        /// <summary>
        /// Works for sensor and controller IDs as well as circuits. The channel is written as two
        /// uppercase hex digits (12 becomes "0C"), and a contextOverride replaces the context
        /// without a length check. A modbusOverride of zero or less keeps the current address.
        /// </summary>
        public EmbryxId ToCircuitId(int channel, string? contextOverride = null, int modbusOverride = 0) 
        {
            if (this.IsNetworkDevice())
            {
                throw new InvalidOperationException("Can't convert EmbryxId of a NetworkDevice to a Circuit ID");
            }
            
            if (channel < 1 || channel > 255)
            {
                throw new InvalidOperationException($"Invalid Sensor Index: {channel}. Valid values are 1-255.");
            }
            
            var ctx = contextOverride ?? this.ContextId;
            var modbus = modbusOverride > 0 ? modbusOverride.ToString("X2") : this.Address;
            
            return new EmbryxId($"{this.SerialNumber}{ctx}0{this.Port}{modbus}{channel:X2}");
        }

        /// <summary>
        /// The 1–15 range keeps the index to one uppercase hex digit, so 10 is written "A".
        /// </summary>
        public EmbryxId ToSensorId(int sensorIndex)
        {
            if (!IsCircuit())
            {
                throw new InvalidOperationException("Can't create SensorId from non-circuit Id");
            }
            
            if (sensorIndex < 1 || sensorIndex > 15)
            {
                throw new InvalidOperationException($"Invalid Sensor Index: {sensorIndex}. Valid values are 1-15.");
            }
            
            return new EmbryxId($"{SerialNumber}{ContextId}{sensorIndex:X1}{Port}{Address}{CircuitChannel}");
        }

        public override string ToString() => $"{SerialNumber}{ContextId}{SensorIndex}{Port}{Address}{CircuitChannel}";

        /// <summary>
        /// The Change methods below check only length. A non-hex value makes the constructor throw
        /// IndexOutOfRangeException.
        /// </summary>
        public EmbryxId ChangeSerialNumber(string newSerialNumber)
        {
            if (newSerialNumber.Length != 8)
                throw new TraceNetCloudException("Invalid Serial Number: " + newSerialNumber);

            return new EmbryxId($"{newSerialNumber}{ContextId}{SensorIndex}{Port}{Address}{CircuitChannel}");
        }

        public EmbryxId ChangeContext(string newContextId)
        {
            if (newContextId.Length != 2)
                throw new TraceNetCloudException("Invalid Context ID: " + newContextId);

            return new EmbryxId($"{SerialNumber}{newContextId}{SensorIndex}{Port}{Address}{CircuitChannel}");
        }

        public EmbryxId ChangeModbusAddress(string newModbusAddress)
        {
            if (newModbusAddress.Length != 2)
                throw new TraceNetCloudException("Invalid Modbus Address: " + newModbusAddress);

            return new EmbryxId($"{SerialNumber}{ContextId}{SensorIndex}{Port}{newModbusAddress}{CircuitChannel}");
        }

        public EmbryxId ChangeCircuitChannel(string newCircuitChannel)
        {
            if (newCircuitChannel.Length != 2)
                throw new TraceNetCloudException("Invalid Circuit Channel: " + newCircuitChannel);

            return new EmbryxId($"{SerialNumber}{ContextId}{SensorIndex}{Port}{Address}{newCircuitChannel}");
        }

        public EmbryxId ChangeSensorIndex(string newSensorIndex)
        {
            if (newSensorIndex.Length != 1)
                throw new TraceNetCloudException("Invalid Sensor Index: " + newSensorIndex);

            return new EmbryxId($"{SerialNumber}{ContextId}{newSensorIndex}{Port}{Address}{CircuitChannel}");
        }

        public EmbryxId ToControllerId()
        {
            if (IsNetworkDevice())
                throw new InvalidOperationException("Can't convert Network ExternalId to a Controller Id");

            // When a BA1 is a child of a CB2 we need to have the context reflect 
            // this so that analytics can properly calculate the ltrace and
            // marry this device back to the correct Circuit parent.
            string ContextId = this.ContextId == "14" ? "13" : this.ContextId;

            // Sensor and channel are forced to zero. If context, port and address are also zero,
            // the result is a network device rather than a controller.
            return new EmbryxId($"{SerialNumber}{ContextId}0{Port}{Address}00");
        }

        /// <summary>
        /// Serial followed by eight zeros, which is the network-device ID for that serial.
        /// </summary>
        public EmbryxId ToBonefishId()
        {
            return new EmbryxId(SerialNumber + "00000000");
        }
        
        /// <summary>
        /// Orders by the full ID string, so the serial decides first.
        /// </summary>
        public int CompareTo([AllowNull] EmbryxId other)
        {
            return ExternalId.CompareTo(other.ExternalId);
        }

        /// <summary>
        /// Indicator that this is the Ground Current (if available) of the circuit 
        /// </summary>
        public bool IsGroundCurrentSensor => SensorIndex == "1";
        
        /// <summary>
        /// Indicator that this is the Current sensor of the cicuit
        /// </summary>
        public bool IsCurrentSensor => SensorIndex == "2";

        /// <summary>
        /// Indicator that this is a temperature sensor 
        /// </summary>
        public bool IsTemperatureSensor => int.Parse(SensorIndex, NumberStyles.HexNumber) > 2;

        /// <summary>
        /// A sensor maps to its circuit, a circuit to its controller and a controller to its
        /// serial-plus-zeros ID. Network devices, the gateway included, map to the all-zero ID.
        /// </summary>
        public EmbryxId ParentId
        {
            get
            {
                if(IsSensor())
                {
                    return ToCircuitId();
                }

                if(IsCircuit())
                {
                    return ToControllerId();
                }

                if(IsController())
                {
                    return ToBonefishId();
                }

                return new EmbryxId("".PadRight(16, '0'));
            }
        }

        /// <summary>
        /// Returns the ExternalId of teh parent object.
        /// </summary>
        public string ParentExternalId => ParentId.ExternalId;
        
        /// <summary>
        /// The context is parsed as hex, cast to Contexts, then mapped by DeviceTypeConverter.
        /// </summary>
        public DeviceType DeviceType => DeviceTypeConverter.ToDeviceType((EmbryxEnums.Contexts)int.Parse(ContextId, NumberStyles.HexNumber));
    }
}
