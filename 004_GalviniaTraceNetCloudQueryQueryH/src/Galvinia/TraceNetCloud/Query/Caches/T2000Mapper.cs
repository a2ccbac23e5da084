using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Concurrent;
using System.Timers;
using Timer = System.Timers.Timer;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;

namespace Galvinia.TraceNetCloud.Query.Caches;

/// <summary>
/// Caches the two-way mapping between cloud circuit addresses and T2000 memory slot addresses, and
/// reloads it every five minutes.
/// </summary>
public class T2000Mapper : IT2000Mapper
{
    /// <summary>
    /// Column names must match the SQL aliases CircuitAddress and MemoryAddress for Dapper to bind
    /// them.
    /// </summary>
    private record struct CircuitMap(string CircuitAddress, string MemoryAddress);

    private readonly ILogHelper _logHelper;
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly Timer _cacheRefreshTimer;

    /// <summary>
    /// Lookups read whichever dictionary is currently referenced, and a refresh swaps in whole new
    /// dictionaries instead of editing these ones.
    /// </summary>
    private ConcurrentDictionary<DeviceAddress, DeviceAddress> MemoryToCircuit = new ();
    private ConcurrentDictionary<DeviceAddress, DeviceAddress> CircuitToMemory = new ();

    /*
     * This query will map a circuit address to BOTH a {CircuitAddress + MemorySlot} and {MemorySlot + CircuitAddress}
     * The latter of which will be inverted from T2000 perspective. 
     * 
     * InstalledDevices: is a collection of expanded arbitrary device addresses from the setting value InstalledDevice for T2k controllers
     *                   contains the circuit address, the equivalent expanded memory slot address, and the corresponding device setting
     *                   serial number
     *                    
     *                   ROW Numbering is required to eliminate transient entries corresponding to the circuit address pointed to by the <CircuitAddress + MemorySlot + SerialNumber> key triple
     *                   ROW Numbering is required to eliminate transient entries corresponding to the circuit address pointed to by the <CircuitAddress + MemorySlot + DeviceIndex> key triple
     */
    private const string Sql = @"
;WITH InstalledDevices AS (
	SELECT circuitdevice.ExternalId AS CircuitAddress
		, SUBSTRING(circuitdevice.ExternalId, 1, 14) + RIGHT('100' + controllerdevicesetting.DeviceIndex, 2) AS MemoryAddress
		, controllerdevicesetting.CurrentValue AS SerialNumber
		,ROW_NUMBER() OVER (PARTITION BY controllerdevicesetting.DeviceId, controllerdevicesetting.CurrentValue ORDER BY controllerdevicesetting.LastUpdatedDate DESC) AS RowNumByCurrentValue
		,ROW_NUMBER() OVER (PARTITION BY controllerdevicesetting.DeviceId, controllerdevicesetting.DeviceIndex ORDER BY controllerdevicesetting.LastUpdatedDate DESC) AS RowNumByDeviceIndex
	FROM dbo.Device controllerdevice
		JOIN dbo.DeviceSetting controllerdevicesetting ON controllerdevicesetting.DeviceId = controllerdevice.DeviceId AND controllerdevicesetting.EndDate IS NULL AND controllerdevicesetting.SettingType = 'InstalledDevice'
		JOIN dbo.Circuit circuit ON circuit.ControllerId = controllerdevice.DeviceId
		JOIN dbo.Device circuitdevice ON circuitdevice.DeviceId = circuit.CircuitId AND circuitdevice.EndDate IS NULL
		JOIN dbo.DeviceSetting circuitsetting ON circuitsetting.DeviceId = circuit.CircuitId AND circuitsetting.EndDate IS NULL AND circuitsetting.SettingType = 'SerialNumber' AND circuitsetting.CurrentValue = controllerdevicesetting.CurrentValue
	WHERE controllerdevice.DeviceType = 'T2000' AND controllerdevice.EndDate IS NULL
)
SELECT CircuitAddress, MemoryAddress
FROM InstalledDevices
WHERE SerialNumber <> '0' AND RowNumByCurrentValue = 1 AND RowNumByDeviceIndex = 1 -- This ensures that we filter out any transient duplicates by considering only the newest entries for the InstalledDevice value and Device Index
";

    /// <summary>
    /// Guards RefreshMaps, so the timer and explicit calls never run two reloads at the same time.
    /// </summary>
    private readonly object _refreshLock = new ();

    public T2000Mapper(ILogHelper logHelper, IConnectionStringProvider connectionStringProvider)
    {
        _logHelper = logHelper;
        _connectionStringProvider = connectionStringProvider;

        // The interval is 5 minutes, which is 300000 ms, and AutoReset repeats it until the timer
        // stops.
        _cacheRefreshTimer = new Timer
        {
            Interval = TimeSpan.FromMinutes(5).TotalMilliseconds,
            Enabled = true,
            AutoReset = true
        };

        // The timer raises Elapsed on a thread pool thread, so a refresh can overlap with lookups
        // made on other threads.
        _cacheRefreshTimer.Elapsed += (_, _) => UpdateMaps();
        _cacheRefreshTimer.Start();
        
        // Loads the maps synchronously so that lookups succeed from the first call, and a failure
        // here is only logged, which leaves the maps empty.
        RefreshMaps();
    }
    
    /// <summary>
    /// Attempts to map a T2000 address to a standard address within the OS
    /// </summary>
    /// <param name="incomingDeviceAddress">The T2000 address to convert</param>
    /// <param name="circuitAddress">The circuit address</param>
    /// <returns>True if the device address was converted, false otherwise</returns>
    public bool TryMapToCircuitNumber(DeviceAddress incomingDeviceAddress, out DeviceAddress circuitAddress)
    {
        // Returns false for a slot that is not in the current snapshot, and the inbound mutator
        // then drops the message.
        return MemoryToCircuit.TryGetValue(incomingDeviceAddress, out circuitAddress);
    }

    /// <summary>
    /// Attempts to map an address from OS to address the T2000 will understand
    /// </summary>
    /// <param name="outgoingDeviceAddress">The circuit address as it is known to the OS</param>
    /// <param name="memoryAddress">The circuits device address as it is known to the T2000</param>
    /// <returns>True if the device address was successfully mapped</returns>
    public bool TryMapToMemorySlot(DeviceAddress outgoingDeviceAddress, out DeviceAddress memoryAddress)
    {
        // Returns false for a circuit that is not in the current snapshot, and the outbound
        // mutator then drops the message.
        return CircuitToMemory.TryGetValue(outgoingDeviceAddress, out memoryAddress);
    }

    /// <summary>
    /// This function will update the internal mapper representation of the T2000s SmartMemory devices and their encodings
    /// </summary>
    public void UpdateMaps()
    {
        RefreshMaps();
    }

    /// <summary>
    /// Builds the new maps completely before publishing them, so readers see either the old
    /// snapshot or the new one and never a partial one.
    /// </summary>
    private void RefreshMaps()
    {
        // We use a try-lock here so that if multiple streams are selecting from the
        // stats and alerts table causing this to be called multiple times we will
        // only attempt to refresh the maps once.

        using var refreshLock = new TryLock(_refreshLock);

        // If another refresh already holds the lock, this call returns at once instead of waiting
        // for it.
        if (!refreshLock.HasLock)
            return;

        var circuitToMemory = new ConcurrentDictionary<DeviceAddress, DeviceAddress>();
        var memoryToCircuit = new ConcurrentDictionary<DeviceAddress, DeviceAddress>();

        try
        {
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            var queryItems = connection.Query<CircuitMap>(Sql);

            foreach (var circuitMap in queryItems)
            {
                // When the same circuit appears twice, the last row read wins.
                circuitToMemory.AddOrUpdate(circuitMap.CircuitAddress,
                    circuitMap.MemoryAddress,
                    (_, _) => circuitMap.MemoryAddress);

                // When two circuits share a memory slot, the last row read wins, so the two maps
                // may not be exact inverses.
                memoryToCircuit.AddOrUpdate(circuitMap.MemoryAddress,
                    circuitMap.CircuitAddress,
                    (_, _) => circuitMap.CircuitAddress);
            }

            // This needs to be done at the end since we are looking at the SQL query results
            // Preserve this dictionary 
            CircuitToMemory = circuitToMemory;
            // If the query or the loop throws, the previous maps are kept unchanged because this
            // assignment is never reached.
            MemoryToCircuit = memoryToCircuit;
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed so that an error on a timer thread cannot
            // bring down the process.
            _logHelper.LogException("An error occurred while attempting to refresh the T2000Mapper", ex);
        }
    }
}
