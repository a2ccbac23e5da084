/*
 * Installs five SQL Server triggers that keep rpt.SiteOverviewReport in step with changes to
 * device settings, locations, devices, circuits and panels. Four of them refresh the report by
 * executing a stored procedure with the changed row's id, and the location trigger rewrites report
 * rows directly. Each creation script drops any trigger of the same name before creating and
 * enabling it, so running the script again replaces the trigger. Down drops all five under the
 * same existence guard.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    public partial class TriggersAffectingSiteOverviewReport : Migration
    {
        #region creation script
        /// <summary>
        /// Fires only after insert, so updating an existing setting does not refresh the report.
        /// The cursor collects the distinct devices that received a PowerState or LockoutTagOut row
        /// and calls proc_CircuitRefreshSiteOverview once per device. If a statement inserts only
        /// other setting types, the cursor is empty and the loop body never runs. GO lines split
        /// the script into batches, because SQL Server needs CREATE TRIGGER to start its own batch.
        /// </summary>
        private const string _SiteOverview_Refresh_onPowerStateLockoutTagOutChanged = @"
            IF OBJECT_ID('dbo.[SiteOverview_Refresh_onPowerStateLockoutTagOutChanged]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onPowerStateLockoutTagOutChanged];
END;
GO

CREATE trigger [dbo].[SiteOverview_Refresh_onPowerStateLockoutTagOutChanged] 
on [dbo].[DeviceSetting]  
after insert 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier, @settingType varchar(64)

	-- Every device of the statement's rows: one statement may insert several DeviceSetting rows.
	declare settingDevices cursor local fast_forward for
		select distinct DeviceId from inserted where SettingType = 'PowerState' or SettingType = 'LockoutTagOut'
	open settingDevices
	fetch next from settingDevices into @deviceId

	while @@fetch_status = 0
	begin	
		exec dbo.proc_CircuitRefreshSiteOverview @deviceId
		fetch next from settingDevices into @deviceId
	end	

	close settingDevices
	deallocate settingDevices
end
GO

ALTER TABLE [dbo].[DeviceSetting] ENABLE TRIGGER [SiteOverview_Refresh_onPowerStateLockoutTagOutChanged]
GO
";

        /// <summary>
        /// Report rows are matched by the old location name, not by an id. Every report row
        /// carrying a location's previous name takes that location's new one, for each location
        /// the statement updated.
        /// </summary>
        private const string _SiteOverview_Refresh_onLocationNameChange = @"
    IF OBJECT_ID('dbo.[SiteOverview_Refresh_onLocationNameChange]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onLocationNameChange];
END;
GO

CREATE trigger [dbo].[SiteOverview_Refresh_onLocationNameChange] 
on [dbo].[Location]  
after update 
as 
begin
	set nocount on;

	update report set LocationName = i.Name
	from rpt.SiteOverviewReport report
	inner join deleted d on report.LocationName = d.Name
	inner join inserted i on i.LocationId = d.LocationId

end
GO

ALTER TABLE [dbo].[Location] ENABLE TRIGGER [SiteOverview_Refresh_onLocationNameChange]
GO
";

        /// <summary>
        /// Fires on any update to Device, whichever column changed, and returns early unless the
        /// DeviceType is 'Circuit'. If DeviceType is null, the comparison is not true, so the
        /// procedure still runs.
        /// </summary>
        private const string _SiteOverview_Refresh_onCircuitTerminated = @"
    IF OBJECT_ID('dbo.[SiteOverview_Refresh_onCircuitTerminated]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onCircuitTerminated];
END;
GO

CREATE trigger [dbo].[SiteOverview_Refresh_onCircuitTerminated] 
on [dbo].[Device]  
after update 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier, @deviceType varchar(64)

	select @deviceId = DeviceId, @deviceType = DeviceType from inserted

	if (@deviceType != 'Circuit')
		return;

	exec dbo.proc_CircuitRefreshSiteOverview @deviceId
end
GO

ALTER TABLE [dbo].[Device] ENABLE TRIGGER [SiteOverview_Refresh_onCircuitTerminated]
GO
";

        /// <summary>
        /// Fires on both insert and update of Circuit and passes CircuitId as the device id, so a
        /// change to any column refreshes the report, not only a name change.
        /// </summary>
        private const string _SiteOverview_Refresh_onCircuitNameChange = @"
    IF OBJECT_ID('dbo.[SiteOverview_Refresh_onCircuitNameChange]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onCircuitNameChange];
END;
GO

CREATE trigger [dbo].[SiteOverview_Refresh_onCircuitNameChange] 
on [dbo].[Circuit]  
after insert, update 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier 

	select @deviceId = CircuitId from inserted

	exec dbo.proc_CircuitRefreshSiteOverview @deviceId
end
GO

ALTER TABLE [dbo].[Circuit] ENABLE TRIGGER [SiteOverview_Refresh_onCircuitNameChange]
GO
";

        /// <summary>
        /// Unlike the other triggers, this one passes PanelId to proc_SiteOverview, the procedure
        /// InitializeSiteOverviewTable calls with null, rather than to the circuit refresh
        /// procedure.
        /// </summary>
        private const string _SiteOverview_Refresh_onPanelNameChange = @"
    IF OBJECT_ID('dbo.[SiteOverview_Refresh_onPanelNameChange]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onPanelNameChange];
END;
GO


CREATE trigger [dbo].[SiteOverview_Refresh_onPanelNameChange] 
on [dbo].[Panel]  
after update 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier 

	select @deviceId = PanelId from inserted

	exec dbo.proc_SiteOverview @deviceId
end
GO

ALTER TABLE [dbo].[Panel] ENABLE TRIGGER [SiteOverview_Refresh_onPanelNameChange]
GO  
";
        #endregion

        #region rollback script
        /// <summary>
        /// Each drop is guarded by OBJECT_ID, so a trigger that is already gone is skipped, and the
        /// order of the drops does not matter.
        /// </summary>
        private const string _rollbackScript = @"
        IF OBJECT_ID('dbo.[SiteOverview_Refresh_onPowerStateLockoutTagOutChanged]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onPowerStateLockoutTagOutChanged];
END;
GO

IF OBJECT_ID('dbo.[SiteOverview_Refresh_onLocationNameChange]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onLocationNameChange];
END;
GO

IF OBJECT_ID('dbo.[SiteOverview_Refresh_onCircuitTerminated]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onCircuitTerminated];
END;
GO

IF OBJECT_ID('dbo.[SiteOverview_Refresh_onCircuitNameChange]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onCircuitNameChange];
END;
GO

IF OBJECT_ID('dbo.[SiteOverview_Refresh_onPanelNameChange]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[SiteOverview_Refresh_onPanelNameChange];
END;
GO

";
        #endregion

        /// <summary>
        /// Each script removes any trigger of the same name before creating it, so the order of
        /// these calls only sets the order of creation.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_SiteOverview_Refresh_onPowerStateLockoutTagOutChanged);
            migrationBuilder.Sql(_SiteOverview_Refresh_onLocationNameChange);
            migrationBuilder.Sql(_SiteOverview_Refresh_onCircuitTerminated);
            migrationBuilder.Sql(_SiteOverview_Refresh_onCircuitNameChange);
            migrationBuilder.Sql(_SiteOverview_Refresh_onPanelNameChange);
        }

        /// <summary>
        /// Drops the triggers only; report rows they changed stay as they are.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_rollbackScript);
        }
    }
}
