/*
 * Renders settings read-only: a Refresh button, then the "Overview" category's settings without a
 * header, then each other category as a collapsible section, and finally the "Other" category's
 * settings without a header. Each setting becomes a SettingViewItem with its validation errors,
 * and it is shown only when its current or requested value is non-empty. Category state comes from
 * SettingCategories in SettingsViewBase, and label clicks flip a category's Collapsed flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using ServiceStack;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class SettingsView : SettingsViewBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding: 15px; padding-bottom:20px; margin-bottom: 30px; border-bottom: 1px solid; display: flex; justify-content: center;");
            __builder.OpenElement(2, "button");
            __builder.AddAttribute(3, "style", "align-self: center;");
            __builder.AddAttribute(4, "type", "button");
            __builder.AddAttribute(5, "class", "btn btn-warning");
            // The button only calls OneShotFocusMode; its effect is defined in the base class.
            __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, ()
                => {
                    OneShotFocusMode();
                }));

            __builder.AddContent(7, "Refresh");
            __builder.CloseElement();
            __builder.CloseElement();

            // ContainsKey matches the key exactly, so only a key spelled "Overview" is rendered
            // here, each shown setting wrapped in its own div with class reading.
            if (SettingCategories.ContainsKey("Overview"))
            {
                foreach (ConfigurationSetting setting in SettingCategories["Overview"].Settings)
                {
                    // Settings whose current and requested values are both null or empty are
                    // skipped: Value "" with RequestedValue "7" is shown, but two empty values
                    // show nothing.
                    if (!setting.Value.IsNullOrEmpty() || !setting.RequestedValue.IsNullOrEmpty())
                    {
                        __builder.OpenElement(8, "div");
                        __builder.AddAttribute(9, "class", "reading");

                        __builder.OpenComponent<Galvinia.TraceNetCloud.BlazorUI.Components.Shared.SettingViewItem>(10);
                        __builder.AddComponentParameter(11, "Setting", RuntimeHelpers.TypeCheck(setting));
                        __builder.AddComponentParameter(12, "ValidationErrors", RuntimeHelpers.TypeCheck<List<string>>(GetSettingValidationErrors(setting)));
                        __builder.CloseComponent();

                        __builder.CloseElement();
                    }
                }
            }

            // Keys are compared in lowercase, so "Overview" and "Other" in any casing are left out
            // here, since those categories are rendered without headers above and below.
            foreach (KeyValuePair<string, TraceNetCloud.BlazorUI.Models.SettingCategory> settingCategory in SettingCategories.Where(delegate (KeyValuePair<string, TraceNetCloud.BlazorUI.Models.SettingCategory> category)
            {
                return category.Key.ToLower() != "other" && category.Key.ToLower() != "overview";
            }))
            {
                // A category whose settings all lack both values gets no header at all, so empty
                // sections never appear, expanded or not.
                if (settingCategory.Value.Settings.Any((ConfigurationSetting s) =>
                {
                    return !s.Value.IsNullOrEmpty() || !s.RequestedValue.IsNullOrEmpty();
                }))
                {
                    // The click handler sets the opposite of this snapshot, and settingCategory is
                    // captured per iteration, so each label toggles its own category.
                    bool collapsed = settingCategory.Value.Collapsed;
                    __builder.OpenElement(13, "div");
                    __builder.AddAttribute(14, "class", "setting-category");

                    __builder.OpenElement(15, "label");
                    __builder.AddAttribute(16, "class", "setting-category-label mdi mdi-menu-right " + ((collapsed) ? "" : "mdi-rotate-90"));
                    __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, ()
                        => {
                            settingCategory.Value.Collapsed = !collapsed;
                        }));
                    __builder.AddContent(18, settingCategory.Key);

                    __builder.CloseElement();

                    if (!settingCategory.Value.Collapsed)
                    {
                        foreach (ConfigurationSetting setting in settingCategory.Value.Settings)
                        {
                            if (!setting.Value.IsNullOrEmpty() || !setting.RequestedValue.IsNullOrEmpty())
                            {
                                __builder.OpenComponent<Galvinia.TraceNetCloud.BlazorUI.Components.Shared.SettingViewItem>(19);
                                __builder.AddComponentParameter(20, "Setting", RuntimeHelpers.TypeCheck(setting));
                                __builder.AddComponentParameter(21, "ValidationErrors", RuntimeHelpers.TypeCheck<List<string>>(GetSettingValidationErrors(setting)));
                                __builder.CloseComponent();
                            }
                        }
                    }
                    __builder.CloseElement();
                }
            }
            // "Other" is rendered last, its items not wrapped in reading divs, and again only for
            // an exact key match.
            if (SettingCategories.ContainsKey("Other"))
            {
                foreach (ConfigurationSetting setting in SettingCategories["Other"].Settings)
                {
                    if (!setting.Value.IsNullOrEmpty() || !setting.RequestedValue.IsNullOrEmpty())
                    {
                        __builder.OpenComponent<Galvinia.TraceNetCloud.BlazorUI.Components.Shared.SettingViewItem>(22);
                        __builder.AddComponentParameter(23, "Setting", RuntimeHelpers.TypeCheck(setting));
                        __builder.AddComponentParameter(24, "ValidationErrors", RuntimeHelpers.TypeCheck<List<string>>(GetSettingValidationErrors(setting)));
                        __builder.CloseComponent();
                    }
                }
            }
        }
    }
}
