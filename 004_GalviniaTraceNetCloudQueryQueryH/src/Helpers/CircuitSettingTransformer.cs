/*
 * Applies controller-specific rewrites to a circuit detail view: only the TC1818_9 and TC1818_6
 * controller types are handed to the TC1818 helper, and any other type leaves the view unchanged.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Helpers
{
    internal static class CircuitSettingTransformer
    {
        internal static void TransformCircuitSettings(
            CircuitDetailView circuitDetail,
            DeviceType controllerType,
            IReadOnlyDictionary<string, ConfigurationSetting> controllerSettings)
        {
            if (controllerType == DeviceType.TC1818_9 ||
                controllerType == DeviceType.TC1818_6)
            {
                TC1818CircuitSettingTransformationHelper
                    .ModifyForTC1818(circuitDetail, controllerType, controllerSettings);
            }
        }
    }
}
