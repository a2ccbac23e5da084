/*
 * Exercises the domain repositories over a fresh in-memory SQLite database for each test instance.
 * The constructor seeds a bridge, a TC202 controller on that bridge, and two circuits numbered 1
 * and 2 on that controller, all in one unit of work. Each test writes through repositories inside
 * InUnitOfWork, which gives it its own scope and commit, and reads back either through a
 * repository in another unit of work or through a raw context from _database.NewContext. The tests
 * cover loading children, audit columns, the open device row after identity changes, sensor
 * mappings, ECM configuration and serial-number padding.
 */
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Data;

/// <summary>
/// The domain repositories as the services wire them (AddEntityFrameworkRepositories), on EFContext
/// over an in-memory SQLite database instead of SQL Server.
/// </summary>
public sealed class ControllerRepositoryTests : IDisposable
{
    /// <summary>
    /// These ids are static and so shared by every test instance. Each instance seeds its own
    /// database, so the shared values never collide.
    /// </summary>
    private static readonly Guid BridgeId = Guid.NewGuid();
    private static readonly Guid ControllerId = Guid.NewGuid();
    /// <summary>
    /// This is the same provider type that is registered below, so its user name is what the audit
    /// columns are expected to hold.
    /// </summary>
    private static readonly string UserName = new EmbryxUserProvider().GetUserName();

    private readonly SqliteEfDatabase _database = new();
    private readonly ServiceProvider _services;

    public ControllerRepositoryTests()
    {
        var services = new ServiceCollection();
        services.AddLogHelper();
        services.AddSingleton<IUserProvider, EmbryxUserProvider>();
        services.AddEntityFrameworkRepositories();
        // Registered after AddEntityFrameworkRepositories, so a single resolve of the factory gets
        // this SQLite one.
        services.AddScoped<IEfContextFactory>(_ => _database.NewFactory());
        _services = services.BuildServiceProvider();

        // The rows are inserted in the order they reference each other: the bridge, then the
        // controller naming BridgeId, then the circuits naming ControllerId.
        InUnitOfWork(s =>
        {
            s.GetRequiredService<INetworkDeviceRepository>().Insert(Bonefish.CreateNew(BridgeId, "Bridge 1", "0a0b0c0d00000000", null));
            s.GetRequiredService<IControllerRepository>().Insert(TC202.CreateNew(ControllerId, "0a0b0c0d00000101", null, BridgeId, "TC-1"));
            var circuits = s.GetRequiredService<ICircuitRepository>();
            circuits.Insert(Circuit.CreateNew(Guid.NewGuid(), ControllerId, "HT-101", 1, "0a0b0c0d00010101", null, null, null, null, null, null));
            circuits.Insert(Circuit.CreateNew(Guid.NewGuid(), ControllerId, "HT-102", 2, "0a0b0c0d00020101", null, null, null, null, null, null));
        });
    }

    [Fact]
    public void A_controller_saved_with_its_circuits_is_read_back_with_them()
    {
        ControllerBase loaded = null!;
        // True asks the repository to load the controller's children, so Circuits is filled.
        InUnitOfWork(s => loaded = s.GetRequiredService<IControllerRepository>().GetById(ControllerId, true));

        Assert.IsType<TC202>(loaded);
        Assert.Equal("TC-1", loaded.Name);
        Assert.Equal(BridgeId, loaded.BonefishId);
        // The circuits are sorted by number before comparing, because the load does not fix their
        // order.
        Assert.Equal(new[] { "HT-101", "HT-102" }, loaded.Circuits.OrderBy(c => c.CircuitNumber).Select(c => c.CircuitName));
    }

    [Fact]
    public void Saving_stamps_the_creator_on_insert_and_the_updater_on_a_change()
    {
        using (var context = _database.NewContext())
        {
            var inserted = context.Controller.Single();
            Assert.Equal(UserName, inserted.CreatedBy);
            Assert.Equal(UserName, inserted.LastUpdatedBy);
            // On insert, the created and updated stamps carry the same user, and both dates are
            // expected to be equal.
            Assert.Equal(inserted.CreatedDate, inserted.LastUpdatedDate);
            Assert.All(context.Circuit, c => Assert.Equal(UserName, c.CreatedBy));
        }

        InUnitOfWork(s =>
        {
            var repository = s.GetRequiredService<IControllerRepository>();
            var controller = repository.GetById(ControllerId, false);
            controller.Rename("TC-1 renamed");
            repository.Update(controller);
        });

        using (var context = _database.NewContext())
        {
            var renamed = context.Controller.Single();
            Assert.Equal("TC-1 renamed", renamed.Name);
            // A strictly later update date shows the rename was stamped as an update and not as a
            // second insert.
            Assert.True(renamed.LastUpdatedDate > renamed.CreatedDate);
        }
    }

    [Fact]
    public void A_serial_number_and_an_external_id_change_in_one_update_leave_one_open_device_row()
    {
        InUnitOfWork(s =>
        {
            var circuits = s.GetRequiredService<ICircuitRepository>();
            var circuit = circuits.FindByControllerId(ControllerId).Single(c => c.CircuitName == "HT-101");
            // Both identity changes are made to one circuit before a single Update call.
            circuit.ChangeSerialNumber("0a0b0c0e");
            circuit.ChangeExternalId("0a0b0c0e00030101");
            circuits.Update(circuit);
        });

        using var context = _database.NewContext();
        var circuitId = context.Circuit.Single(c => c.CircuitName == "HT-101").CircuitId;
        // Single over rows with no EndDate fails if the update left two open device rows for the
        // circuit. The open row must carry the new external id.
        Assert.Equal("0a0b0c0e00030101", context.Device.Single(d => d.DeviceId == circuitId && d.EndDate == null).ExternalId);
    }

    [Fact]
    public void A_sensor_read_back_carries_the_circuit_it_is_mapped_to()
    {
        Guid circuitId;
        using (var context = _database.NewContext())
        {
            circuitId = context.Circuit.Single(c => c.CircuitName == "HT-101").CircuitId;
        }

        // loadChildren false: the mapping list's query (DateTimeOffset.UtcNow) does not translate on SQLite.
        var sensorId = Guid.NewGuid();
        SensorBase loaded = null!;
        InUnitOfWork(s => s.GetRequiredService<ISensorRepository>().Insert(CurrentSensor.CreateNew(sensorId, circuitId, "HT-101-CUR", "0a0b0c0d00010111")));
        // The read runs in a second unit of work, so the sensor comes back from the database
        // rather than from the scope that inserted it.
        InUnitOfWork(s => loaded = s.GetRequiredService<ISensorRepository>().GetById(sensorId, false));

        Assert.Equal(circuitId, loaded.CircuitId);
    }

    [Fact]
    public void An_ecm_read_back_keeps_its_configuration()
    {
        var ecmId = Guid.NewGuid();
        ControllerBase loaded = null!;
        InUnitOfWork(s => s.GetRequiredService<IControllerRepository>().Insert(ECM.CreateNew(ecmId, "0a0b0c0d00000201", BridgeId, "ECM-1", EcmConfiguration.TwoCircuits)));
        InUnitOfWork(s => loaded = s.GetRequiredService<IControllerRepository>().GetById(ecmId, false));

        // IsType checks that the row is read back as an ECM, then the test compares its
        // configuration.
        Assert.Equal(EcmConfiguration.TwoCircuits, Assert.IsType<ECM>(loaded).Configuration);
    }

    [Fact]
    public void A_device_with_an_external_id_shorter_than_eight_characters_gets_a_zero_padded_serial_number()
    {
        var bridgeId = Guid.NewGuid();
        InUnitOfWork(s => s.GetRequiredService<INetworkDeviceRepository>().Insert(Bonefish.CreateNew(bridgeId, "Bridge 2", "1a2b3c", null)));

        using var context = _database.NewContext();
        // The six-character id 1a2b3c is left-padded with two zeros to the eight characters
        // 001a2b3c.
        Assert.Equal("001a2b3c", context.Device.Single(d => d.DeviceId == bridgeId).SerialNumber);
    }

    [Fact]
    public void A_sensor_inserted_with_several_mappings_stores_each_mapped_device()
    {
        Guid[] circuitIds;
        using (var context = _database.NewContext())
        {
            // Ordering by name puts HT-101 at index 0 and HT-102 at index 1.
            circuitIds = context.Circuit.OrderBy(c => c.CircuitName).Select(c => c.CircuitId).ToArray();
        }

        var sensorId = Guid.NewGuid();
        var sensor = CurrentSensor.CreateNew(sensorId, circuitIds[0], "HT-101-CUR", "0a0b0c0d00010111");
        // The first circuit gets sensor index 1 and the second gets index 2.
        sensor.AddDeviceMapped(new List<DeviceSensorMapping> { new(circuitIds[0], sensorId, 1), new(circuitIds[1], sensorId, 2) });
        InUnitOfWork(s => s.GetRequiredService<ISensorRepository>().Insert(sensor));

        using (var context = _database.NewContext())
        {
            // Sorting the stored mappings by SensorIndex should give back the device ids in
            // circuitIds order.
            Assert.Equal(circuitIds, context.DeviceSensorMapping.Where(m => m.SensorId == sensorId).OrderBy(m => m.SensorIndex).Select(m => m.DeviceId).ToArray());
        }
    }

    /// <summary>
    /// The unit of work is created before the work runs and committed after it. If the work throws,
    /// Commit is skipped and the using statements only dispose the unit of work and the scope.
    /// </summary>
    private void InUnitOfWork(Action<IServiceProvider> work)
    {
        using var scope = _services.CreateScope();
        using var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWorkFactory>().Create();
        work(scope.ServiceProvider);
        unitOfWork.Commit();
    }

    public void Dispose()
    {
        _services.Dispose();
        _database.Dispose();
    }
}
