/*
 * Builds a zip of device config files from the open settings of Swordfish and Bonefish devices.
 * Handle runs one SQL batch, turns the Swordfish rows into a full setting list with defaults for
 * gaps, and writes gateway.config from it. It then writes one file per Bonefish device, using that
 * same Swordfish list as the source for inherited values. So the Swordfish list must be built
 * before the Bonefish loop. Every written line has the form "configname:value", with the name
 * lower-cased.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig
{
    public class GetNetworkConfigFileQueryHandler : IQueryHandler<GetNetworkConfigFileQuery, NetworkConfigFileView>
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        /// <summary>
        /// Read only when the MQTT user or password setting of the Swordfish device is blank.
        /// </summary>
        private readonly IGenesisServerSettingsProvider _genesisServerSettingsProvider;

        /// <summary>
        /// Two result sets, read in this order by Handle. The first returns every open Swordfish
        /// setting whatever device id is asked for, with ExternalId blanked. The second returns
        /// open Bonefish settings, narrowed to the asked device when an id is given. Only
        /// DeviceIndex 0 rows count.
        /// </summary>
        private const string _sql = @"
SELECT
    d.DeviceType, d.DeviceId, '' AS ExternalId, ds.SettingType, ds.CurrentValue
FROM
	dbo.DeviceSetting ds
	JOIN dbo.Device d ON d.DeviceId = ds.DeviceId AND d.EndDate IS NULL AND d.DeviceType = 'Swordfish'
WHERE
	ds.EndDate IS NULL AND ds.DeviceIndex = 0

SELECT
    d.DeviceType, d.DeviceId, d.ExternalId, ds.SettingType, ds.CurrentValue
FROM
	dbo.DeviceSetting ds
	JOIN dbo.Device d ON d.DeviceId = ds.DeviceId AND d.EndDate IS NULL AND d.DeviceType = 'Bonefish'
WHERE
	(@networkDeviceId IS NULL OR d.DeviceId = @networkDeviceId) AND
	ds.EndDate IS NULL AND ds.DeviceIndex = 0
";

        public GetNetworkConfigFileQueryHandler(IConnectionStringProvider connectionStringProvider,
            IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            _connectionStringProvider = connectionStringProvider;
            _genesisServerSettingsProvider = genesisServerSettingsProvider;
        }

        /// <summary>
        /// With no device id, every file is written. With the Swordfish id, only gateway.config is
        /// written, since no Bonefish matches. With a Bonefish id, only that device's file is
        /// written, but Swordfish settings are still read for inheritance.
        /// </summary>
        public NetworkConfigFileView Handle(GetNetworkConfigFileQuery query)
        {
            using var memoryStream = new MemoryStream();
		    // leaveOpen is true so the memory stream outlives the archive. The archive must be
		    // disposed before ToArray, so that the zip's central directory is written.
		    using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
		    {
			    using (var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
			    {
				    // Read calls must follow the SELECT order: Swordfish first, then Bonefish.
				    var reader = connection.QueryMultiple(_sql, new
				    {
                        networkDeviceId = query.NetworkDeviceId
				    });

				    var swordfishLookup = reader.Read<DeviceReadingModel>()
                        .ToLookup(o => o.DeviceId);

				    // SingleOrDefault throws if more than one Swordfish device is open; with none,
				    // the dictionary is empty.
				    var swordfishSettings = swordfishLookup
                        .SingleOrDefault()?
                        .ToDictionary(o => o.SettingType) ?? new Dictionary<string, DeviceReadingModel>();

                    // The list is built even with no Swordfish rows. In that case it holds default
                    // values whose identity fields are left at their defaults.
                    var deviceType = DeviceType.Swordfish;
				    var deviceReadingModels = GetNetworkDeviceConfigSettings(deviceType, swordfishSettings);

				    // Without Swordfish rows no gateway.config is written.
				    if (swordfishLookup.Any() && (!query.NetworkDeviceId.HasValue || 
                        query.NetworkDeviceId.Value == swordfishLookup.First().Key))
				    {
				        //add Swordfish Configuration
					    AddSwordfishConfigFileToArchive(zipArchive, deviceReadingModels);
				    }

                    //add Bonefish Configuration (if exists)
                    var bonefishSettings = reader.Read<DeviceReadingModel>()
				        .ToLookup(o => o.DeviceId);

				    // Each group holds the rows of one Bonefish device id.
				    foreach (var settings in bonefishSettings)
				    {
					    var bonefishModels = GetNetworkDeviceConfigSettings(DeviceType.Bonefish, settings.ToDictionary(o => o.SettingType));
					    AddBonefishConfigFileToArchive(zipArchive, deviceReadingModels, bonefishModels);
                    }
			    }
		    }

		    // Return the zip file as a byte array
		    memoryStream.Seek(0, SeekOrigin.Begin);
		    // Runs after the archive's using block has closed, so the bytes form a complete zip.
		    var file = memoryStream.ToArray();

            return new NetworkConfigFileView("GSConfig.zip", file);
        }

        /// <summary>
        /// Returns one model per supported setting of the device type that has a ConfigName. A
        /// stored row is used where one exists, keyed by the enum name. Otherwise a default row is
        /// built, carrying the identity of the first stored row. For example, if only MqttUser is
        /// stored, the result holds that row plus default rows for the other settings. Stored rows
        /// for unsupported settings are dropped.
        /// </summary>
        private static DeviceReadingModel[] GetNetworkDeviceConfigSettings(DeviceType deviceType, IReadOnlyDictionary<string, DeviceReadingModel> deviceReadingModels)
        {
	        // With no stored rows this stays the zero struct, so default rows get null text
	        // fields.
	        var defaultValues = default(DeviceReadingModel);
	        if (deviceReadingModels.Values.Any())
	        {
		        defaultValues = deviceReadingModels.First().Value;
	        }

	        return SettingsHelper.GetSupportedValuesForDevice<EmbryxNetworkDeviceSetting>(deviceType)
		        .Where(o => !string.IsNullOrEmpty(o.EmbryxSettingMetadata().ConfigName))
		        .Select(setting =>
		        {
			        if (deviceReadingModels.TryGetValue(setting.ToString(), out var deviceReadingModel))
			        {
				        return deviceReadingModel;
			        }

			        // A null default becomes an empty string.
			        var defaultValue = setting.DefaultValue();
			        return new DeviceReadingModel
			        {
				        DeviceType = defaultValues.DeviceType,
				        DeviceId = defaultValues.DeviceId,
				        ExternalId = defaultValues.ExternalId,
				        SettingType = setting.ToString(),
				        CurrentValue = defaultValue == null ? string.Empty : defaultValue.ToString()
			        };
		        }).ToArray();
        }

        /// <summary>
        /// Rows whose SettingType is not an enum name, or whose setting has no ConfigName, are
        /// skipped.
        /// </summary>
        private void AddSwordfishConfigFileToArchive(ZipArchive archive, DeviceReadingModel[] swordfishSettings)
        {
	        if (!swordfishSettings.Any())
	        {
		        return;
	        }

	        //sword fish config
	        using var stream = archive.CreateEntry("gateway.config").Open();
	        using var writer = new StreamWriter(stream);
	        foreach (var swordfishSetting in swordfishSettings)
	        {
		        if (!Enum.TryParse(swordfishSetting.SettingType, out EmbryxNetworkDeviceSetting networkDeviceSetting))
		        {
			        continue;
		        }

		        var networkDeviceSettingMetadata = networkDeviceSetting.EmbryxSettingMetadata();

		        if (string.IsNullOrEmpty(networkDeviceSettingMetadata.ConfigName))
		        {
			        continue;
		        }

		        if (networkDeviceSettingMetadata.ValueType == typeof(bool))
		        {
			        // bool.TryParse accepts "true" or "false" in any case. Otherwise only the
			        // exact text "Yes" counts as true, so "yes" or "no" gives False.
			        if (!bool.TryParse(swordfishSetting.CurrentValue, out var boolValue))
			        {
				        boolValue = swordfishSetting.CurrentValue == "Yes";
			        }
			        
			        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + boolValue.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
			        continue;
		        }

		        // A blank MQTT user or password falls back to the decrypted message-broker
		        // credentials. Those values skip AsCasing.
		        var value = networkDeviceSetting switch
		        {
			        EmbryxNetworkDeviceSetting.MqttUser
				        when swordfishSetting.CurrentValue.IsNullOrEmpty() => _genesisServerSettingsProvider.GetAppSettings().MessageBrokerSettings.UserName.Decrypt(),
			        EmbryxNetworkDeviceSetting.MqttPassword
				        when swordfishSetting.CurrentValue.IsNullOrEmpty() => _genesisServerSettingsProvider.GetAppSettings().MessageBrokerSettings.Password.Decrypt(),
			        _ => swordfishSetting.CurrentValue.AsCasing(networkDeviceSettingMetadata.ConfigCasing),
		        };

		        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + value);
	        }
        }

        /// <summary>
        /// Returns without writing if either list is empty. Blank Bonefish values are resolved
        /// through the setting's InheritFrom rule.
        /// </summary>
        private void AddBonefishConfigFileToArchive(ZipArchive archive, DeviceReadingModel[] swordfishSettings, DeviceReadingModel[] bonefishSettings)
        {
	        if (!swordfishSettings.Any() || !bonefishSettings.Any())
	        {
		        return;
	        }

	        // The file name is the last six characters of the serial, lower-cased. For example,
	        // serial "ABC123456789" gives "456789.config". A serial shorter than six characters
	        // makes Substring throw.
	        var externalId = new EmbryxId(bonefishSettings.First().ExternalId);
	        using var stream = archive.CreateEntry(externalId.SerialNumber.Substring(externalId.SerialNumber.Length - 6, 6).ToLower() + ".config").Open();
	        using var writer = new StreamWriter(stream);
	        foreach (var bonefishSetting in bonefishSettings)
	        {
		        if (!Enum.TryParse(bonefishSetting.SettingType, out EmbryxNetworkDeviceSetting networkDeviceSetting))
		        {
			        continue;
		        }

		        var networkDeviceSettingMetadata = networkDeviceSetting.EmbryxSettingMetadata();

		        if (string.IsNullOrEmpty(networkDeviceSettingMetadata.ConfigName))
		        {
			        continue;
		        }

		        // Writes a line from the Swordfish value of the named setting. Nothing is written
		        // if that setting is missing or blank.
		        void AddSwordfishSetting(EmbryxNetworkDeviceSetting inheritedSettingType)
		        {
			        if (swordfishSettings.All(s => s.SettingType != inheritedSettingType.ToString()))
			        {
				        return;
			        }

			        var swordfishSetting = swordfishSettings.First(s => s.SettingType == inheritedSettingType.ToString());

			        if (swordfishSetting.CurrentValue.IsNullOrEmpty())
			        {
				        return;
			        }

			        if (networkDeviceSettingMetadata.ValueType == typeof(bool))
			        {
				        if (!bool.TryParse(swordfishSetting.CurrentValue, out var boolValue))
				        {
					        boolValue = swordfishSetting.CurrentValue == "Yes";
				        }
				        
				        // ParentInverse writes the negated Swordfish flag.
				        if (networkDeviceSettingMetadata.InheritFrom == InheritFrom.ParentInverse)
				        {
					        boolValue = !boolValue;
				        }
				        
				        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + boolValue.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
				        return;
			        }

			        // If is a Proper Enum then get config name from EnumValueMetadataAttribute 
			        if ((networkDeviceSettingMetadata.ValueType?.IsEnum ?? false)
			            && Enum.TryParse(networkDeviceSettingMetadata.ValueType, swordfishSetting.CurrentValue, true, out var enumValue)
			            && (networkDeviceSettingMetadata.ValueType.IsFlagsEnum()
				            || Enum.IsDefined(networkDeviceSettingMetadata.ValueType, enumValue)))
			        {
				        var proper = enumValue.GetAttributeOfType<EmbryxEnumValueMetadataAttribute>();
				        if (proper?.Value != null && !proper.Value.ToString().IsNullOrEmpty())
				        {
					        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + proper.Value.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
					        return;
				        }
			        }
			        
			        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + swordfishSetting.CurrentValue.AsCasing(networkDeviceSettingMetadata.ConfigCasing));
		        }

		        // Only a null or empty own value triggers inheritance. None leaves the line out.
		        if (bonefishSetting.CurrentValue.IsNullOrEmpty())
		        {
			        switch (networkDeviceSettingMetadata.InheritFrom)
			        {
				        case InheritFrom.None:
					        continue;
				        case InheritFrom.Parent:
				        case InheritFrom.ParentInverse:
					        // InheritedValue names the Swordfish setting to copy, converted to the
					        // setting enum.
					        AddSwordfishSetting((EmbryxNetworkDeviceSetting)(byte)networkDeviceSettingMetadata.InheritedValue);
					        continue;
				        case InheritFrom.Self:
				        case InheritFrom.SelfInverse:
					        // Self and SelfInverse copy another setting of the same Bonefish
					        // device.
					        var inheritedSettingName = ((EmbryxNetworkDeviceSetting)(byte)networkDeviceSettingMetadata.InheritedValue).ToString();
					        if (bonefishSettings.All(s => s.SettingType != inheritedSettingName))
					        {
						        continue;
					        }
					        var systemSetting = bonefishSettings.First(s => s.SettingType == inheritedSettingName);
					        if (systemSetting.CurrentValue.IsNullOrEmpty())
					        {
						        continue;
					        }
					        if (networkDeviceSettingMetadata.ValueType == typeof(bool))
					        {
						        if (!bool.TryParse(systemSetting.CurrentValue, out var boolValue))
						        {
							        boolValue = systemSetting.CurrentValue == "Yes";
						        }
				        
						        // SelfInverse writes the negated flag.
						        if (networkDeviceSettingMetadata.InheritFrom == InheritFrom.SelfInverse)
						        {
							        boolValue = !boolValue;
						        }
				        
						        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + boolValue.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
						        continue;
					        }

					        // If is a Proper Enum then get config name from EnumValueMetadataAttribute 
					        if ((networkDeviceSettingMetadata.ValueType?.IsEnum ?? false)
					            && Enum.TryParse(networkDeviceSettingMetadata.ValueType, systemSetting.CurrentValue, true, out var systemEnumValue)
					            && (networkDeviceSettingMetadata.ValueType.IsFlagsEnum()
						            || Enum.IsDefined(networkDeviceSettingMetadata.ValueType, systemEnumValue)))
					        {
						        var proper = systemEnumValue.GetAttributeOfType<EmbryxEnumValueMetadataAttribute>();
						        if (proper?.Value != null && !proper.Value.ToString().IsNullOrEmpty())
						        {
							        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + proper.Value.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
							        continue;
						        }
					        }
					        
					        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + systemSetting.CurrentValue.AsCasing(networkDeviceSettingMetadata.ConfigCasing));
					        continue;
				        // Any other InheritFrom value throws, which aborts the whole Handle call.
				        default:
					        throw new ArgumentOutOfRangeException();
			        }
		        }

		        // An own non-blank value is formatted the same way as an inherited one, but it is
		        // never inverted.
		        if (networkDeviceSettingMetadata.ValueType == typeof(bool))
		        {
			        if (!bool.TryParse(bonefishSetting.CurrentValue, out var boolValue))
			        {
				        boolValue = bonefishSetting.CurrentValue == "Yes";
			        }
			        
			        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + boolValue.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
			        continue;
		        }

		        // If is a Proper Enum then get config name from EnumValueMetadataAttribute 
		        if ((networkDeviceSettingMetadata.ValueType?.IsEnum ?? false) 
		            && Enum.TryParse(networkDeviceSettingMetadata.ValueType, bonefishSetting.CurrentValue, true, out var enumValue)
		            && (networkDeviceSettingMetadata.ValueType.IsFlagsEnum()
		                || Enum.IsDefined(networkDeviceSettingMetadata.ValueType, enumValue)))
		        {
			        var proper = enumValue.GetAttributeOfType<EmbryxEnumValueMetadataAttribute>();
			        if (proper?.Value != null && !proper.Value.ToString().IsNullOrEmpty())
			        {
				        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + proper.Value.ToString().AsCasing(networkDeviceSettingMetadata.ConfigCasing));
				        continue;
			        }
		        }
		        
		        // Used when the value is not a bool and no enum metadata applies.
		        writer.WriteLine(networkDeviceSettingMetadata.ConfigName.ToLower() + ":" + bonefishSetting.CurrentValue.AsCasing(networkDeviceSettingMetadata.ConfigCasing));
	        }
        }
    }
}
