using System.Reflection;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Services.Controllers;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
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
        private Func<string, object?[], object?> _on = null!;

        public static T With(Func<string, object?[], object?> on)
        {
            var proxy = Create<T, Stub<T>>();
            ((Stub<T>)(object)proxy!)._on = on;
            return proxy;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            var type = method!.ReturnType;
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
            if (name == "CreateCircuit") created.Add((Guid)args[1]!);
            return name == "GenerateControllerId" ? ExternalId : null;
        }));

        service.CreateController(Guid.NewGuid(), null, Guid.NewGuid(), "C1", 1, circuitIds: requested);

        Assert.Equal(requested.Values, created.Take(2));
    }

    [Fact]
    public void ReplaceControllerWithNullSettingsStillConverts()
    {
        var controller = TC1818.CreateNew(Guid.NewGuid(), ExternalId, null, Guid.NewGuid(), "C1");
        var service = new ReplaceControllerService(null!,
            Stub<Galvinia.TraceNetCloud.Domain.Repositories.IControllerRepository>.With((name, _) => name == "GetById" ? controller : null),
            null!, Stub<Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector>.With((_, _) => null));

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

        Assert.Equal("05", new Galvinia.TraceNetCloud.Dalrevik.Model.EmbryxId(controller.ExternalId).Address);
    }
}
