/*
 * Tests controller and sync-config services against interface stubs built with DispatchProxy. Each
 * stub routes every call by method name to one handler. The handler records the arguments it cares
 * about and returns null for everything else, and the stub turns that null into an empty sequence,
 * another stub, or a default value. The tests then check one effect: the created circuit ids, a
 * controller's new name or address, or the panel name read from a gzipped tar archive.
 */
using System.Formats.Tar;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Services.Controllers;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Domain;

public class ControllerServiceTests
{
    private const string ExternalId = "0000000a1400010001";

    /// <summary>
    /// Stands in for an interface: each call goes to the handler by method name; a null answer gives
    /// an empty sequence, a stub for an interface, or the return type's default.
    /// </summary>
    public class Stub<T> : DispatchProxy
    {
        /// <summary>
        /// The handler shared with every nested stub, so calls on objects returned by a stub reach
        /// the same function.
        /// </summary>
        private Func<string, object?[], object?> _on = null!;

        public static T With(Func<string, object?[], object?> on)
        {
            // Create builds a class that derives from Stub<T> and implements T. The cast goes
            // through object because T and Stub<T> are unrelated at compile time.
            var proxy = Create<T, Stub<T>>();
            ((Stub<T>)(object)proxy!)._on = on;
            return proxy;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            var type = method!.ReturnType;
            // Only a declared IEnumerable<X> return gets an empty X[]. Other collection classes,
            // such as List<X>, fall through and get null.
            return _on(method.Name, args!) ??
                   (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? Array.CreateInstance(type.GetGenericArguments()[0], 0)
                   : type.IsInterface ? typeof(Stub<>).MakeGenericType(type).GetMethod(nameof(With))!.Invoke(null, new object[] { _on })
                   : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
        }
    }

    [Fact]
    public void Tc1818CircuitsGetTheRequestedIds()
    {
        var requested = new Dictionary<int, Guid> { [1] = Guid.NewGuid(), [2] = Guid.NewGuid() };
        var created = new List<Guid>();
        var service = new CreateTC1818Service(Stub<IControllerBaseDependencies>.With((name, args) =>
        {
            // Relies on CreateCircuit taking the circuit id as its second argument.
            if (name == "CreateCircuit") created.Add((Guid)args[1]!);
            // Gives a fixed external id for the new controller; every other call falls back to the
            // stub's defaults.
            return name == "GenerateControllerId" ? ExternalId : null;
        }));

        service.CreateController(Guid.NewGuid(), null, Guid.NewGuid(), "C1", 1, circuitIds: requested);

        // Only the first two created circuits are compared, in the order the dictionary yields its
        // ids.
        Assert.Equal(requested.Values, created.Take(2));
    }

    [Fact]
    public void ReplaceControllerWithNullSettingsStillConverts()
    {
        var controller = TC1818.CreateNew(Guid.NewGuid(), ExternalId, null, Guid.NewGuid(), "C1");
        // The repository hands back the prepared controller for GetById. The event collector
        // answers null, and the null! dependencies are not expected to be called on this path.
        var service = new ReplaceControllerService(null!,
            Stub<Galvinia.TraceNetCloud.Domain.Repositories.IControllerRepository>.With((name, _) => name == "GetById" ? controller : null),
            null!, Stub<Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector>.With((_, _) => null));

        // Passes null settings; the replacement must still rename the controller.
        service.ReplaceController(controller.ControllerId, DeviceType.Genesis, "C2", null!);

        Assert.Equal("C2", controller.Name);
    }

    [Fact]
    public void ReplaceControllerStoresTheGivenModbusAddress()
    {
        var controller = TC1818.CreateNew(Guid.NewGuid(), "0000000a1400010000", null, Guid.NewGuid(), "C1");
        var service = new ReplaceControllerService(null!,
            Stub<Galvinia.TraceNetCloud.Domain.Repositories.IControllerRepository>.With((name, _) => name == "GetById" ? controller : null),
            null!, Stub<Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector>.With((_, _) => null));

        service.ReplaceController(controller.ControllerId, DeviceType.Genesis, "C2",
            new Dictionary<DeviceCreationSettings, object> { [DeviceCreationSettings.ModbusAddress] = 5 });

        // The Modbus address 5 is stored in the external id and read back from it as the two-digit
        // "05".
        Assert.Equal("05", new Galvinia.TraceNetCloud.Dalrevik.Model.EmbryxId(controller.ExternalId).Address);
    }

    [Fact]
    public void SyncConfigPanelNameKeepsNonAsciiCharacters()
    {
        string? panelName = null;
        // One handler serves all ten stubs; it keeps only the second argument of CreatePanel, the
        // panel name.
        object? On(string name, object?[] args)
        {
            if (name == "CreatePanel") panelName = (string)args[1]!;
            return null;
        }
        var service = new TraceNetSyncConfigService(Stub<IIdentityGenerationService>.With(On), Stub<IAddPanelSettingsService>.With(On),
            Stub<ICreateGenesisPanelService>.With(On), Stub<ICreateCircuitService>.With(On), Stub<ICreateControllerService>.With(On),
            Stub<IAddControllerSettingsService>.With(On), Stub<ICreateSensorService>.With(On), Stub<IUpdateCircuitSettingsService>.With(On),
            Stub<ICreateDtmService>.With(On), Stub<IAddIsoService>.With(On));
        // The device, sensor and circuit lists are empty, so panel creation is the only call that
        // carries data.
        var json = "{\"Name\":\"Nörd Süd\",\"IPAddress\":\"10.0.0.2\",\"gatewayIP\":\"10.0.0.1\",\"devices\":[],\"sensors\":[],\"circuits\":[]," +
                   "\"mappings\":{\"type\":\"can\",\"devices\":{},\"circuits\":{},\"sensors\":{}}}";
        var archive = new MemoryStream();
        // Both writers are disposed before the service reads the archive, so the gzip stream is
        // complete. leaveOpen keeps the underlying MemoryStream usable afterwards.
        using (var gzip = new GZipStream(archive, CompressionLevel.Fastest, true))
        using (var tar = new TarWriter(gzip, TarEntryFormat.Ustar, true))
            tar.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, "config.json") { DataStream = new MemoryStream(Encoding.UTF8.GetBytes(json)) });

        service.ProcessGenesisPanelCreation(Guid.NewGuid(), archive);

        Assert.Equal("Nörd Süd", panelName);
    }
}
