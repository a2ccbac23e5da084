/*
 * Assigns each Embryx controller setting a fixed ushort number and attaches two kinds of data to
 * it through attributes. EmbryxSettingMetadata holds a section string ("info", "config",
 * "settings" or "tests"), a dotted path, StringCasing, a label, a SettingCategory, a
 * SettingPermission, a SettingLevel and an optional value type. DeviceCompatibility holds a
 * DeviceType mask. No member has code of its own. Attributes can only be read through reflection,
 * so any behaviour depends on the code that reads these members. Values must stay within 0–65535;
 * the largest here is 1606.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.ValueRanges;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// The Embryx controller paramater key values.
/// </summary>
public enum EmbryxControllerSetting : ushort
{
    /// <summary>
    /// Name is declared first, but Enum.GetValues returns members in value order, so Id (200) and
    /// the other 2xx entries come before it. It is also the only member whose mask is
    /// DeviceType.AllControllers rather than None, one named type or an OR of named types.
    /// </summary>
    [EmbryxSettingMetadata("info", "name", null, StringCasing.AllLower, null, 0, null, SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true)]
    [DeviceCompatibility(DeviceType.AllControllers)]
    Name = 300,

    /// <summary>
    /// Every member passes StringCasing.AllLower as well as key text that keeps its own case, such
    /// as "ID" here. Id, like the other read-only config entries, passes null where other members
    /// name a value type with typeof.
    /// </summary>
    [EmbryxSettingMetadata("config","ID",null,StringCasing.AllLower,null,1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    Id = 200,

    /// <summary>
    /// Status is the only "config" entry with ReadWrite permission and a named value type; every
    /// other entry in that section is CanRead with a null type.
    /// </summary>
    [EmbryxSettingMetadata("config", "status",null,StringCasing.AllLower,null,1,null,SettingCategory.Other,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(ConfigurationStatusSetting), true)]
    [DeviceCompatibility(DeviceType.None)]
    Status = 201,

    /// <summary>
    /// The path keeps its mixed case, "parentID", as written. Only the label argument separates it
    /// visually from Id.
    /// </summary>
    [EmbryxSettingMetadata("config", "parentID",null,StringCasing.AllLower,"Parent ID",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    ParentId = 202,

    /// <summary>
    /// The three children.* entries use 203–205. C# accepts duplicate enum values without error, so
    /// a new member numbered into this run would silently become an alias of an existing name.
    /// </summary>
    [EmbryxSettingMetadata("config", "children.devices",null,StringCasing.AllLower,"Devices",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    ChildrenDevices = 203,

    [EmbryxSettingMetadata("config", "children.circuits",null,StringCasing.AllLower,"Circuits",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    ChildrenCircuits = 204,

    [EmbryxSettingMetadata("config", "children.sensors",null,StringCasing.AllLower,"Sensors",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    ChildrenSensors = 205,

    /// <summary>
    /// Both key strings are null here, as on NGC40ExpansionModule and TemperatureUnitDisplay. Any
    /// reader that joins section and path gets nulls for these three members. This member and
    /// NGC40ExpansionModule are the only ones in SettingCategory.Configuration.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Canbus Address", 1, null, SettingCategory.Configuration, SettingPermission.ReadWrite, SettingLevel.Advanced, null, false, true)]
    [DeviceCompatibility(DeviceType.None)]
    CanbusAddress = 210,

    /// <summary>
    /// Description shares the "info" section with Name, but its mask is None where Name's is
    /// AllControllers.
    /// </summary>
    [EmbryxSettingMetadata("info", "description",null,StringCasing.AllLower,null,1,null,SettingCategory.Other,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(string),true)]
    [DeviceCompatibility(DeviceType.None)]
    Description = 301,

    /// <summary>
    /// info.type is CanRead with a null value type, unlike the string-typed ReadWrite "info"
    /// entries around it.
    /// </summary>
    [EmbryxSettingMetadata("info", "type",null,StringCasing.AllLower,null,1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    Type = 302,

    /// <summary>
    /// LocationName and LocationCoordinates share the "location." path prefix, and both are
    /// ReadWrite.
    /// </summary>
    [EmbryxSettingMetadata("info", "location.name",null,StringCasing.AllLower,"Location Name",1,null,SettingCategory.Other,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(string),true)]
    [DeviceCompatibility(DeviceType.None)]
    LocationName = 304,

    /// <summary>
    /// This is the only array value type in the enum. typeof on an array yields the array Type, so
    /// a comparison against typeof(EmbryxTimestampedUnitValue) would not match it.
    /// </summary>
    [EmbryxSettingMetadata("info", "location.coordinates",null,StringCasing.AllLower,"Coordinates",1,null,SettingCategory.Other,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(EmbryxTimestampedUnitValue[]),true)]
    [DeviceCompatibility(DeviceType.None)]
    LocationCoordinates = 305,

    /// <summary>
    /// The label "CANBUS Address" differs from CanbusAddress's "Canbus Address" only in case, so a
    /// case-insensitive label search finds both. The key, value and category (CanbusConfiguration)
    /// are what set them apart.
    /// </summary>
    [EmbryxSettingMetadata("info", "hardware.ID",null,StringCasing.AllLower,"CANBUS Address",1,null,SettingCategory.CanbusConfiguration,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(string),false)]
    
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareId = 310,

    /// <summary>
    /// HardwareVersion uses the same HTC | HTC3 mask as HardwareId and NGC40ExpansionModule, but it
    /// is CanRead rather than ReadWrite.
    /// </summary>
    [EmbryxSettingMetadata("info", "hardware.version",null,StringCasing.AllLower,"Controller Type",2,null,SettingCategory.CanbusConfiguration,SettingPermission.CanRead,SettingLevel.Advanced,typeof(string),false)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareVersion = 311,

    /// <summary>
    /// The two hardware date entries, 312 and 313, pass a null value type rather than naming one.
    /// </summary>
    [EmbryxSettingMetadata("info", "hardware.dateManufactured",null,StringCasing.AllLower,"Hardware Date of Manufacture",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    HardwareDateManufactured = 312,

    [EmbryxSettingMetadata("info", "hardware.dateLastCalibrated",null,StringCasing.AllLower,"Hardware Last Calibration Date",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,null,true)]
    [DeviceCompatibility(DeviceType.None)]
    HardwareDateLastCalibrated = 313,

    /// <summary>
    /// This is the first use of the long argument form. After the thirteen common arguments it adds
    /// InheritFrom.None, null, -1, null, false, null, null, a 0 or 1, and sometimes a Unit. Here
    /// the Unit is Minutes. The mask DCM | GenesisDuo | GenesisDuoWithLimiter recurs on several
    /// delay and current entries below.
    /// </summary>
    [EmbryxSettingMetadata("info", "operationalTime.sincePowerOn",null,StringCasing.AllLower,"Op Time Since Power On", 1, null, SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    OperationalTimeSincePowerOn = 330,

    /// <summary>
    /// This entry is identical to OperationalTimeSincePowerOn except for its key, label, number and
    /// mask (None).
    /// </summary>
    [EmbryxSettingMetadata("info", "operationalTime.cumulative",null,StringCasing.AllLower,"Op Time Cumulative",1,null,SettingCategory.Other,SettingPermission.CanRead,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.None)]
    OperationalTimeCumulative = 331,

    /// <summary>
    /// InstalledDevice is declared before CommStat although its value is higher, so value-ordered
    /// iteration sees 330, 331, 332 and only then 361. Its only device is T2000.
    /// </summary>
    [EmbryxSettingMetadata("info", "installedDevice",null,StringCasing.AllLower,"Installed Device",1,null,SettingCategory.Other,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(int),true,false)]
    [DeviceCompatibility(DeviceType.T2000)]
    InstalledDevice = 361,

    /// <summary>
    /// CommStat passes Unit.None explicitly in the long form instead of leaving the unit argument
    /// off.
    /// </summary>
    [EmbryxSettingMetadata("info", "commStat",null,StringCasing.AllLower,"Comm Stat",1,null,SettingCategory.Other,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(int),true,false,InheritFrom.None,null,-1,null,false,null,null,0,Unit.None)]
    [DeviceCompatibility(DeviceType.None)]
    CommStat = 332,

    /// <summary>
    /// The firmware entries 320–322 all sit in SettingCategory.Firmware, are CanRead, and pass a
    /// null value type.
    /// </summary>
    [EmbryxSettingMetadata("info", "firmware.version",null,StringCasing.AllLower,"Firmware Version",0,null,SettingCategory.Firmware,SettingPermission.CanRead,SettingLevel.Advanced,null,true,true)]
    [DeviceCompatibility(DeviceType.None)]
    FirmwareVersion = 320,

    [EmbryxSettingMetadata("info", "firmware.date",null,StringCasing.AllLower,"Firmware Date",1,null,SettingCategory.Firmware,SettingPermission.CanRead,SettingLevel.Advanced,null,true,true)]
    [DeviceCompatibility(DeviceType.None)]
    FirmwareDate = 321,

    [EmbryxSettingMetadata("info", "firmware.dateUpdated",null,StringCasing.AllLower,"Firmware Updated Date",2,null,SettingCategory.Firmware,SettingPermission.CanRead,SettingLevel.Advanced,null,true,true)]
    [DeviceCompatibility(DeviceType.None)]
    FirmwareDateUpdated = 322,

    /// <summary>
    /// ControlMethod is read-only and typed ControlMethodSetting, and it applies only to TC101 |
    /// TC202.
    /// </summary>
    [EmbryxSettingMetadata("settings", "control.method",null,StringCasing.AllLower,"Control Method",0,null,SettingCategory.Control,SettingPermission.CanRead,SettingLevel.Advanced,typeof(ControlMethodSetting),true,false)]
    
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202)]
    ControlMethod = 500,

    /// <summary>
    /// ControlSoftStart is the only member with a ValueRanges attribute. Attribute arguments must
    /// be compile-time constants, typeof expressions or arrays of these, so
    /// ValueRangeDictionaries.ControlSoftStartValueRanges is a constant or enum member rather than
    /// a live collection.
    /// </summary>
    [EmbryxSettingMetadata("settings", "control.softStart",null,StringCasing.AllLower,"Soft Start",1,null,SettingCategory.Control,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.None)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
    [ValueRanges(ValueRangeDictionaries.ControlSoftStartValueRanges)]
    ControlSoftStart = 503,

    /// <summary>
    /// StartupDelay's mask adds TCM2 | TCM18 to the DCM trio. Its read-only companion
    /// StartupDelayRemaining lists only the trio.
    /// </summary>
    [EmbryxSettingMetadata("settings", "startup.delay",null,StringCasing.AllLower,"Start Up Delay",3,null,SettingCategory.Control,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    StartupDelay = 506,

    /// <summary>
    /// This entry mirrors StartupDelay in type (uint) and unit (Minutes), but its permission is
    /// CanRead instead of ReadWrite.
    /// </summary>
    [EmbryxSettingMetadata("settings", "startup.delayRemaining", null, StringCasing.AllLower, "Start Up Delay Remaining", 4, null, SettingCategory.Control, SettingPermission.CanRead, SettingLevel.Advanced, typeof(uint), true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Minutes)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    StartupDelayRemaining = 507,

    /// <summary>
    /// This is the only member whose permission is CanWrite alone; all others are ReadWrite or
    /// CanRead.
    /// </summary>
    [EmbryxSettingMetadata("settings", "startup.clearDelay",null,StringCasing.AllLower,"Start Up Clear Delay",5,null,SettingCategory.Control,SettingPermission.CanWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.None)]
    StartupClearDelay = 508,

    /// <summary>
    /// The value 998 sits outside the 5xx run of its Control-category neighbours. Value-ordered
    /// iteration therefore places it after the "tests" entries (600–604).
    /// </summary>
    [EmbryxSettingMetadata("settings", "power.onSensorFault",null,StringCasing.AllLower,"Power On Sensor Fault",6,null,SettingCategory.Control,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(decimal),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    PowerOnSensorFault = 998,

    /// <summary>
    /// The label "Trip On High Current" is repeated on GlobalTripsHighCurrentTrip. The two differ
    /// in key path and value type: TripManagementSetting here, GlobalTripSetting there.
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.alarms.tripManagement",null,StringCasing.AllLower,"Trip On High Current",0,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentAlarmsTripManagement = 511,

    /// <summary>
    /// CurrentAlarmsGlobalDelay (514) is declared before CurrentAlarmsMaximumAtPowerOff (513), so
    /// declaration order and value order differ here.
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.alarms.globalDelay",null,StringCasing.AllLower,"Global High Current Alarm Delay",1,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    CurrentAlarmsGlobalDelay = 514,

    /// <summary>
    /// This entry is tagged Unit.Amps and passes 1 rather than 0 in the argument just before the
    /// unit.
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.alarms.maximumAtPowerOff",null,StringCasing.AllLower,"Max Current With Heater Off",2,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(decimal),true,true,InheritFrom.None,null,-1,null,false,null,null,1,Unit.Amps)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    CurrentAlarmsMaximumAtPowerOff = 513,

    /// <summary>
    /// The current band is tagged Amps, while the ground-current band below is tagged Milliamps.
    /// Values read under these two tags differ in scale by a factor of 1000.
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.alarms.hysteresis",null,StringCasing.AllLower,"Current Alarm Control Band",3,null,SettingCategory.Current,SettingPermission.CanRead,SettingLevel.Advanced,typeof(decimal),true,true,InheritFrom.None,null,-1,null,false,null,null,1,Unit.Amps)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentAlarmsHysteresis = 515,

    /// <summary>
    /// The three globalTrips.* entries share this five-type mask and the GlobalTripSetting type.
    /// Their key path starts with "globalTrips." rather than with the name of their category.
    /// </summary>
    [EmbryxSettingMetadata("settings", "globalTrips.highCurrentTrip",null,StringCasing.AllLower,"Trip On High Current",6,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(GlobalTripSetting),true,true)]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2)]
    GlobalTripsHighCurrentTrip = 516,

    /// <summary>
    /// Ground-current samples are typed decimal, and only GenesisDuo | GenesisDuoWithLimiter are
    /// listed for this entry.
    /// </summary>
    [EmbryxSettingMetadata("settings", "groundCurrent.alarms.tripSamples",null,StringCasing.AllLower,"Ground Current Samples Before Trip",0,null,SettingCategory.GroundCurrent,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(decimal),true,true)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    GroundCurrentAlarmsTripSamples = 521,

    [EmbryxSettingMetadata("settings", "groundCurrent.alarms.tripManagement",null,StringCasing.AllLower,"Trip On High Ground Current",1,null,SettingCategory.GroundCurrent,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    GroundCurrentAlarmsTripManagement = 522,

    [EmbryxSettingMetadata("settings", "groundCurrent.alarms.delay",null,StringCasing.AllLower,"High Ground Current Alarm Delay",3,null,SettingCategory.GroundCurrent,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.None)]
    GroundCurrentAlarmsDelay = 524,

    /// <summary>
    /// This is the only Milliamps-tagged member.
    /// </summary>
    [EmbryxSettingMetadata("settings", "groundCurrent.alarms.hysteresis",null,StringCasing.AllLower,"Ground Current Alarm Control Band",4,null,SettingCategory.GroundCurrent,SettingPermission.CanRead,SettingLevel.Advanced,typeof(decimal),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Milliamps)]
    [DeviceCompatibility(DeviceType.None)]
    GroundCurrentAlarmsHysteresis = 525,

    [EmbryxSettingMetadata("settings", "globalTrips.groundTrip",null,StringCasing.AllLower,"Trip On High Ground Current",6,null,SettingCategory.GroundCurrent,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(GlobalTripSetting),true,true)]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2)]
    GlobalTripsGroundTrip = 526,

    /// <summary>
    /// This mask is the longest OR in the enum. A DeviceType value not named here is not part of
    /// the mask, even if related types are.
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperatureUnits",null,StringCasing.AllLower,"Temperature Units",0,null,SettingCategory.Temperature,SettingPermission.CanRead,SettingLevel.Advanced,typeof(TemperatureUnitSetting),true,true,InheritFrom.None,null,-1,null,false,null,null,1)]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.ECM_C | DeviceType.ECM_CL | DeviceType.ECM_CH | DeviceType.ECM_L | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.GenesisPanel485 | DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 | DeviceType.GenesisDuo | DeviceType.GenesisPanel)]
    TemperatureUnits = 531,

    /// <summary>
    /// The value is 1531, which is 531 plus 1000. Compared with TemperatureUnits, this entry keeps
    /// the type and the trailing 1 but changes the label, nulls both key strings, sets the first
    /// boolean to false and uses mask None.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Temperature Unit Display", 0, null, SettingCategory.Temperature, SettingPermission.CanRead, SettingLevel.Advanced, typeof(TemperatureUnitSetting), false, true, InheritFrom.None, null, -1, null, false, null, null, 1)]

    [DeviceCompatibility(DeviceType.None)]
    TemperatureUnitDisplay = 1531,

    /// <summary>
    /// This is the third tripManagement entry typed TripManagementSetting. It shares its label with
    /// GlobalTripsHighTempTrip.
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperature.alarms.tripManagement",null,StringCasing.AllLower,"Trip On High Temperature",1,null,SettingCategory.Temperature,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureAlarmsTripManagement = 532,

    /// <summary>
    /// The per-circuit temperature delay lists only TCM18, while TemperatureAlarmsGlobalDelay below
    /// lists the DCM trio.
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperature.alarms.delay",null,StringCasing.AllLower,"Temperature Alarm Delay",2,null,SettingCategory.Temperature,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.TCM18)]
    TemperatureAlarmsDelay = 533,

    /// <summary>
    /// This entry is declared before TemperatureAlarmsHysteresis (534) although its value, 535, is
    /// higher.
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperature.alarms.globalDelay",null,StringCasing.AllLower,"Global Temperature Alarm Delay",2,null,SettingCategory.Temperature,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(uint),true,true,InheritFrom.None,null,-1,null,false,null,null,0,Unit.Minutes)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TemperatureAlarmsGlobalDelay = 535,

    /// <summary>
    /// This long-form entry ends without a Unit argument, unlike the current and ground-current
    /// bands, which are tagged Amps and Milliamps.
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperature.alarms.hysteresis",null,StringCasing.AllLower,"Temp Alarm Control Band",3,null,SettingCategory.Temperature,SettingPermission.CanRead,SettingLevel.Advanced,typeof(decimal),true,true,InheritFrom.None,null,-1,null,false,null,null,0)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureAlarmsHysteresis = 534,

    [EmbryxSettingMetadata("settings", "globalTrips.highTempTrip",null,StringCasing.AllLower,"Trip On High Temperature",6,null,SettingCategory.Temperature,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(GlobalTripSetting),true,true)]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2)]
    GlobalTripsHighTempTrip = 536,

    /// <summary>
    /// The "tests" section holds 600–604, and every entry in it is SettingCategory.Testing and
    /// ReadWrite. The flags use bool and the intervals use int.
    /// </summary>
    [EmbryxSettingMetadata("tests", "selfTest.isEnabled",null,StringCasing.AllLower,"Self Test Is Enabled",0,null,SettingCategory.Testing,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(bool),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    SelfTestIsEnabled = 600,

    /// <summary>
    /// The interval is typed int, while the delays above are uint, so a negative interval can be
    /// represented here.
    /// </summary>
    [EmbryxSettingMetadata("tests", "selfTest.interval",null,StringCasing.AllLower,"Self Test Interval",1,null,SettingCategory.Testing,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(int),true,true)]
    [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    SelfTestInterval = 601,

    [EmbryxSettingMetadata("tests", "groundFaultLoop.isEnabled",null,StringCasing.AllLower,"Ground Fault Loop Is Enabled",2,null,SettingCategory.Testing,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(bool),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    GroundFaultLoopIsEnabled = 602,

    [EmbryxSettingMetadata("tests", "groundFaultLoop.interval",null,StringCasing.AllLower,"Ground Fault Loop Interval",3,null,SettingCategory.Testing,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(int),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    GroundFaultLoopInterval= 603,

    /// <summary>
    /// GroundFaultLoopStart is a ReadWrite bool like the isEnabled flags. Only its path,
    /// "groundFaultLoop.start", sets it apart.
    /// </summary>
    [EmbryxSettingMetadata("tests", "groundFaultLoop.start",null,StringCasing.AllLower,"Ground Fault Loop Start",4,null,SettingCategory.Testing,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(bool),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    GroundFaultLoopStart = 604,

    /// <summary>
    /// IOMSensorType restarts the 1xxx range at 1101 and is read-only, for GenesisDuo |
    /// GenesisDuoWithLimiter only.
    /// </summary>
    [EmbryxSettingMetadata("settings", "iom.sensor.type",null,StringCasing.AllLower,"IOM Sensor Type",0,null,SettingCategory.Control,SettingPermission.CanRead,SettingLevel.Advanced,typeof(IOMSensorTypeSettings),true,false)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    IOMSensorType = 1101,

    /// <summary>
    /// The mask DeviceType.TC1818_All is a single named value, whereas the globalTrips entries list
    /// TC1818 | TC1818_SR separately.
    /// </summary>
    [EmbryxSettingMetadata("settings", "hpt.tripManagementMode",null,StringCasing.AllLower,"HPT Trip Management Mode",4,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    HPTTripManagementMode = 1600,

    [EmbryxSettingMetadata("settings", "ab.tripManagementMode",null,StringCasing.AllLower,"AB Trip Management Mode",5,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    ABTripManagementMode = 1601,

    [EmbryxSettingMetadata("settings", "bc.tripManagementMode",null,StringCasing.AllLower,"BC Trip Management Mode",6,null,SettingCategory.Current,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    BCTripManagementMode = 1602,

    /// <summary>
    /// LowAlarmTripManagement is typed TripManagementSetting like the other trip-management
    /// entries, but it is filed under SettingCategory.Control.
    /// </summary>
    [EmbryxSettingMetadata("settings", "lowAlarm.tripManagement",null,StringCasing.AllLower,"Trip On Low Alarm",1,null,SettingCategory.Control,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(TripManagementSetting),true,true)]
    [DeviceCompatibility(DeviceType.None)]
    LowAlarmTripManagement = 1603,

    /// <summary>
    /// Like CanbusAddress this has no reported key; its options are the free CANbus addresses.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "NGC40 Expansion Module", 1, null, SettingCategory.Configuration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    NGC40ExpansionModule = 1604,

    /// <summary>
    /// The value type is string even though the category is Temperature, and the mask lists DCM
    /// only.
    /// </summary>
    [EmbryxSettingMetadata("settings", "currentDeviceTemperature",null,StringCasing.AllLower,"Current Device Temperature",1,null,SettingCategory.Temperature,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(string),true,true)]
    [DeviceCompatibility(DeviceType.DCM)]
    CurrentDeviceTemperature = 1605,

    /// <summary>
    /// Enum.ToString and Enum.Parse use the member name exactly, so this entry's text is
    /// "RTD_3_TYPE" and not a PascalCase form. It is the only member in
    /// SettingCategory.RtdConfiguration.
    /// </summary>
    [EmbryxSettingMetadata("settings", "rtd3.type",null,StringCasing.AllLower,"RTD 3 Type",1,null,SettingCategory.RtdConfiguration,SettingPermission.ReadWrite,SettingLevel.Advanced,typeof(string),true,true)]
    [DeviceCompatibility(DeviceType.GenesisPanel485)]
    RTD_3_TYPE = 1606,
}
