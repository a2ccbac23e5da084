/*
 * Data for a labelled drop-down: SelectListObject holds its label, identifiers, category and
 * SelectListItem options, plus an async SelectAction taking two strings.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class SelectListItem
{
    public string Label { get; set; }

    public string Value { get; set; }
}

public class SelectListObject
{
    /// <summary>
    /// This text is shown until a label is assigned.
    /// </summary>
    public string Label { get; set; } = "Select Item";

    public string Id { get; set; }

    public Guid DeviceId { get; set; }

    public Func<string, string, Task> SelectAction { get; set; }

    public List<SelectListItem> Items { get; set; } = [];

    public string Category { get; set; }
}
