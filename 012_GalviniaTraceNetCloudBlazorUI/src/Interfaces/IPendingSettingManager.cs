/*
 * Single async hook called with a setting-change message when that change times out.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IPendingSettingManager
{
    Task SettingChangeTimeout(SettingChangeMessage settingChangeMessage);
}
