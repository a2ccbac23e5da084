/*
 * Turns the CAN bus addresses that an injected handler returns for a panel into setting options,
 * one option per address, in the order that handler gives them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels;

public class GetNgc40CanbusAddressOptionsQueryHandler : IQueryHandler<GetNgc40CanbusAddressOptionsQuery, List<SettingOption>>
{
    private readonly IQueryHandler<GetAvailableNgc40CanbusAddressesQuery, List<AvailableCanbusAddress>> _availableNgc40CanbusAddressQueryHandler;

    public GetNgc40CanbusAddressOptionsQueryHandler(IQueryHandler<GetAvailableNgc40CanbusAddressesQuery, List<AvailableCanbusAddress>> availableNgc40CanbusAddressQueryHandler)
    {
        _availableNgc40CanbusAddressQueryHandler = availableNgc40CanbusAddressQueryHandler;
    }

    public List<SettingOption> Handle(GetNgc40CanbusAddressOptionsQuery query)
    {
        // ToList runs the lazy iterator at once, so the inner query executes inside Handle and
        // callers get a materialised list; an empty result from the inner handler gives an empty
        // list.
        return GetAvailableCanbusAddresses(query.PanelId).ToList();
    }

    private IEnumerable<SettingOption> GetAvailableCanbusAddresses(Guid parentId)
    {
        // The panel id from the query is passed on as the parent id of the inner query.
        List<AvailableCanbusAddress> availableCanbusAddresses = _availableNgc40CanbusAddressQueryHandler.Handle(new GetAvailableNgc40CanbusAddressesQuery(parentId));

        foreach (AvailableCanbusAddress availableCanbusAddress in availableCanbusAddresses)
        {
            // The address string serves as description, display name and value, while the slot
            // number supplies the display order.
            yield return new SettingOption
            {
                Description = availableCanbusAddress.CanbusAddress,
                DisplayName = availableCanbusAddress.CanbusAddress,
                DisplayOrder = availableCanbusAddress.SlotNumber,
                Placeholder = "Canbus Address",
                Value = availableCanbusAddress.CanbusAddress

            };
        }
    }
}
