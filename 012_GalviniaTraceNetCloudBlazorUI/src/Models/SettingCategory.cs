/*
 * Groups the configuration settings, file uploaders and select lists shown under one settings
 * heading, with a flag for whether it is collapsed.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class SettingCategory
{
    public bool Collapsed { get; set; }
    
    public List<ConfigurationSetting> Settings { get; set; } = [];
    public List<FileUploadObject> FileUploaders { get; set; } = [];
    public List<SelectListObject> SelectLists { get; set; } = [];
}
