/*
 * Builds the site overview by calling the procGetSiteOverview stored procedure and grouping its
 * circuit rows by panel. Each group is rolled up into a SiteOverviewPanelView with alarm, lockout
 * and forced-on counts. Circuit readings are converted in place to the site's display temperature
 * unit before they are copied into the panel. Any exception is logged and turned into a null
 * result, so callers must handle null.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview
{
	public class GetSiteOverviewQueryHandler :
		IQueryHandler<GetSiteOverviewQuery, SiteOverviewView>
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly ILogHelper _logHelper;
        private readonly ISiteSettingsProvider _siteSettingsProvider;

        public GetSiteOverviewQueryHandler(IConnectionStringProvider connectionStringProvider, ILogHelper logHelper, ISiteSettingsProvider siteSettingsProvider)
		{
            _connectionStringProvider = connectionStringProvider;
            _logHelper = logHelper;
            _siteSettingsProvider = siteSettingsProvider;
        }

        public SiteOverviewView Handle(GetSiteOverviewQuery query)
        {
            try
            {
	            return HandleInternal();
            }
            catch (Exception ex)
            {
                _logHelper.LogException(ex.Message, ex);
                // Returning null instead of rethrowing means a database or conversion failure
                // reaches the caller only as a null view.
                return null;
            }
        }

        private SiteOverviewView HandleInternal()
        {
            var view = new SiteOverviewView();

            // The using declaration disposes the connection when HandleInternal returns; Dapper
            // opens a closed connection itself for the call.
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            // ToLookup yields groups in the order each PanelId first appears, with rows kept in
            // procedure order. Every group holds at least one row, so First below cannot throw.
            var grps = connection.Query<SiteOverviewCircuitView>("procGetSiteOverview", null, null, true, null, CommandType.StoredProcedure).ToLookup(o=>o.PanelId);

            foreach (var circuitViews in grps)
            {
	            var first = circuitViews.First();

	            var numActive = 0;
	            var numAcknowledging = 0;
	            var numAcknowledged = 0;
	            var numLockoutTagOut = 0;
	            var numForcedOn = 0;

	            foreach (var item in circuitViews)
	            {
		            // A locked-out circuit is counted once and adds none of its alarms or
		            // forced-on state. For example, a locked-out row with 2 active alarms and an
		            // unlocked row with 3 give numActive 3 and numLockoutTagOut 1.
		            if (item.LockoutTagOut)
		            {
			            numLockoutTagOut++;
		            }
		            else
		            {
			            numActive += item.NumberOfActiveAlarms;
			            numAcknowledging += item.NumberOfPendingAlarms;
			            numAcknowledged += item.NumberOfAcknowledgedAlarms;

			            if (item.IsForcedOn)
			            {
				            numForcedOn++;
			            }
		            }

		            // Conversion runs for every row, locked out or not, and overwrites the row's
		            // own Value and Unit. The circuits handed to the panel therefore carry
		            // converted readings.
		            var converted = new UnitValue(item.Unit, item.Value)
                        .ConvertTemperatureValue(_siteSettingsProvider.TemperatureUnitDisplay, false);

		            (item.Value, item.Unit) = (converted.Value, converted.Unit);
	            }

	            // first is the same object as the first row of the loop, so first.Value and
	            // first.Unit are already converted when the panel takes them.
	            view.Panels.Add(new SiteOverviewPanelView(first.PanelId,
                    first.PanelName,
                    numActive,
                    numAcknowledging,
                    numAcknowledged,
                    numLockoutTagOut,
                    numForcedOn,
                    first.ProcessTagName,
                    first.LocationName,
                    new List<SiteOverviewCircuitView>(circuitViews),
                    first.Value,
                    first.Unit,
                    first.ReadingType));
            }

            return view;
        }
    }
}
