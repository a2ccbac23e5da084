/*
 * Stores a circuit's communication availability as the inverted CommError flag and reports whether
 * it changed; a null circuit returns false.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class CommStatusHelper
    {
        public static bool UpdateCircuitCommStatus(this CircuitDetailView circuit, bool isAvailable)
        {
            if (circuit is not null)
            {
                var isError = !isAvailable;
                // An unchanged flag returns false, so true means the view was modified.
                if (circuit.CommError == isError) return false;

                circuit.CommError = isError;
                return true;
            }

            return false;
        }
    }
}
