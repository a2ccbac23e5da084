/*
 * Isometric drawing operations for circuits: listing per circuit, upload, update, delete, raw-byte
 * fetch and PDF download.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IIsometricService
{
    CircuitIsoListView GetIsoDetailsForCircuit(Guid circuitId);
    Task DownloadIsometric(IsometricPdfView isometric);
    /// <summary>
    /// Unlike UploadIso, this returns the resulting list item for the circuit.
    /// </summary>
    CircuitIsoListViewItem UploadIsoForCircuit(NewCircuitIso newCircuitIso);

    void UploadIso(NewCircuitIso newCircuitIso);

    void UpdateIso(UpdateIsoParameter updateIso);

    void DeleteIso(long isoId);

    byte[] GetIso(string isoId);
}
