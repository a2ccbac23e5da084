/*
 * Serves isometric drawings to the UI. Two query handler invokers read the drawings, add, update
 * and delete command invokers change them, and JS interop hands PDFs to browser script for
 * download. Reads are keyed either by a device id, which gives a circuit's list of name and
 * thumbnail items, or by a numeric iso id that arrives as a string. Writes check their input first
 * and throw TraceNetCloudException on bad parameters before any command is sent. The service holds
 * no state beyond the injected dependencies, so its methods have no required call order.
 */
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Services
{
    public class IsometricService : IIsometricService
    {
        private readonly IJSRuntime _jsRuntime;

        private readonly IQueryHandlerInvoker<GetIsoDetailQuery, IsoDetailViewItem> _getIsoDetailQueryHandler;
        private readonly IQueryHandlerInvoker<GetIsoByDeviceIdQuery, IsoDetailView> _getIsoDetailByDeviceQueryHandler;
        private readonly ICommandHandlerInvoker<UpdateIsoCommand> _updateIsoCommandHandler;
        private readonly ICommandHandlerInvoker<AddIsoCommand> _addIsoCommandHandler;
        private readonly ICommandHandlerInvoker<DeleteIsoCommand> _deleteIsoCommandHandler;
        public IsometricService(IJSRuntime jsRuntime,
            IQueryHandlerInvoker<GetIsoDetailQuery, IsoDetailViewItem> getIsoDetailQueryHandler,
            IQueryHandlerInvoker<GetIsoByDeviceIdQuery, IsoDetailView> getIsoDetailByDeviceQueryHandler,
            ICommandHandlerInvoker<UpdateIsoCommand> updateIsoCommandHandler,
            ICommandHandlerInvoker<AddIsoCommand> addIsoCommandHandler,
            ICommandHandlerInvoker<DeleteIsoCommand> deleteIsoCommandHandler)
        {
            this._jsRuntime = jsRuntime;
            _getIsoDetailQueryHandler = getIsoDetailQueryHandler;
            _getIsoDetailByDeviceQueryHandler = getIsoDetailByDeviceQueryHandler;
            _updateIsoCommandHandler = updateIsoCommandHandler;
            _addIsoCommandHandler = addIsoCommandHandler;
            _deleteIsoCommandHandler = deleteIsoCommandHandler;
        }

        /// <summary>
        /// Calls the browser function downloadAsFile with the file name and the PDF bytes. A null
        /// IsoName is sent as an empty string, and the awaited result is discarded.
        /// </summary>
        public async Task DownloadIsometric(IsometricPdfView isometric)
        {
            await _jsRuntime.InvokeAsync<object>("downloadAsFile", isometric.IsoName ?? "", isometric.Pdf);
        }

        public CircuitIsoListView? GetIsoDetailsForCircuit(Guid circuitId)
        {
            // An empty id returns a fresh CircuitIsoListView built from its defaults, and no query
            // runs.
            if (Guid.Empty == circuitId)
                return new CircuitIsoListView();

            // The circuit id is passed as the device id, because the query looks isos up per
            // device.
            var deviceIsos = _getIsoDetailByDeviceQueryHandler.Handle(new GetIsoByDeviceIdQuery { DeviceId = circuitId });

            var isos = new CircuitIsoListView
            {
                CircuitId = circuitId,
                Isos = new List<CircuitIsoListViewItem>()
            };

            // A null query result leaves Isos as an empty list, so the caller still gets a view it
            // can enumerate.
            if (deviceIsos != null)
            {
                foreach (var iso in deviceIsos.Isos)
                {
                    isos.Isos.Add(new CircuitIsoListViewItem
                    {
                        IsoId = iso.IsoId,
                        IsoName = iso.IsoName,
                        Thumbnail = iso.IsoImage,
                    });
                }
            }
            return isos;
        }

        public byte[]? GetIso(string isoId)
        {
            long id;

            // Ids that are not integers, such as "abc" or "12.5", return null without a query,
            // while "42" queries iso 42.
            if (!long.TryParse(isoId, out id))
                return null;

            var isometric = _getIsoDetailQueryHandler.Handle(new GetIsoDetailQuery { IsoId = id });

            // Returns null both for a bad id and when the query finds nothing.
            return isometric?.IsoImage;
        }

        public CircuitIsoListViewItem? UploadIsoForCircuit(NewCircuitIso newCircuitIso)
        {
            // Both paths are made absolute, so any ..\ segments in the filename are resolved
            // before the prefix test. On Windows, filename "..\x" becomes wwwroot\x.png, which
            // does not start with the base folder and throws.
            var baseFolder = System.IO.Path.GetFullPath("wwwroot\\test\\");
            var thumbnailPath = System.IO.Path.GetFullPath("wwwroot\\test\\" + newCircuitIso.filename + ".png");

            if (!thumbnailPath.StartsWith(baseFolder, StringComparison.Ordinal))
                throw new TraceNetCloudException("Invalid data exception, please check all the parameters");

            // The thumbnail is read from disk, not from the uploaded data, so the PNG must already
            // exist under the base folder or ReadAllBytes throws.
            var isometric = new CircuitIsoListViewItem
            {
                IsoId = 0,
                IsoName = newCircuitIso.filename,
                Thumbnail = System.IO.File.ReadAllBytes(thumbnailPath),
            };

            return isometric;
        }

        public void UploadIso(NewCircuitIso newCircuitIso)
        {
            var isoId = newCircuitIso.circuitId;

            // Refuses missing data or a blank filename before any command or stream is created.
            if (newCircuitIso.data == null || string.IsNullOrWhiteSpace(newCircuitIso.filename))
                throw new TraceNetCloudException("Invalid data exception, please check all the parameters");

            // The filename is passed as both the second and the third argument, and the raw bytes
            // are wrapped in a MemoryStream for the command.
            _addIsoCommandHandler.Handle(new AddIsoCommand(newCircuitIso.circuitId, newCircuitIso.filename, newCircuitIso.filename,
                new MemoryStream(newCircuitIso.data)));
        }

        public void UpdateIso(UpdateIsoParameter updateIso)
        {
            // The id must be positive and the name not blank. For example, IsoId 0 or a name of
            // only spaces throws before the command is sent.
            if (updateIso.IsoId <= 0 ||  string.IsNullOrWhiteSpace(updateIso.IsoName) )
                throw new TraceNetCloudException("Invalid data exception, please check all the parameters");

            _updateIsoCommandHandler.Handle(new UpdateIsoCommand(updateIso.IsoId, updateIso.IsoName));
        }

        public void DeleteIso(long isoId)
        {
            // Zero and negative ids are refused before the delete command is built.
            if (isoId <= 0)
                throw new TraceNetCloudException("Invalid data exception, please check all the parameters");

            _deleteIsoCommandHandler.Handle(new DeleteIsoCommand(isoId));
        }
    }
}
