using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Query.Caches.Interfaces;

/// <summary>
/// Translates addresses between the cloud and T2000 units in both directions, and a false result
/// means the address is not mapped.
/// </summary>
public interface IT2000Mapper
{
    /// <summary>
    /// Attempts to map a T2000 address to a standard address within the OS
    /// </summary>
    /// <param name="incomingDeviceAddress">The T2000 address to convert</param>
    /// <param name="circuitAddress">The circuit address</param>
    /// <returns>True if the device address was converted, false otherwise</returns>
    bool TryMapToCircuitNumber(DeviceAddress incomingDeviceAddress, out DeviceAddress circuitAddress);
    
    /// <summary>
    /// Attempts to map an address from OS to address the T2000 will understand
    /// </summary>
    /// <param name="outgoingDeviceAddress">The circuit address as it is known to the OS</param>
    /// <param name="memoryAddress">The circuits device address as it is known to the T2000</param>
    /// <returns>True if the device address was successfully mapped</returns>
    bool TryMapToMemorySlot(DeviceAddress outgoingDeviceAddress, out DeviceAddress memoryAddress);
    
    /// <summary>
    /// This function will update the internal mapper representation of the T2000s SmartMemory devices and their encodings
    /// </summary>
    void UpdateMaps();
}
