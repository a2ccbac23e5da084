/*
 * Round-trips Configurator settings through a JSON file with LoadJsonIntoItem and TrySaveJson.
 * Each test gets a fresh file seeded in the constructor, and Dispose deletes it. Together the
 * tests pin the rules that saving writes only keys the file already has and keeps the keys Item
 * doesn't hold. They also pin that loading leaves fields already set untouched, and that the
 * BlazorUISettings switches load and save.
 */
using Galvinia.TraceNetCloud.Configurator;
using Galvinia.TraceNetCloud.Configurator.Models;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.WinForms;

/// <summary>
/// The Configurator's settings save and load (005 Functions, compiled into this project).
/// </summary>
public class ConfiguratorFunctionsTests : IDisposable
{
    /// <summary>
    /// A GUID in the name gives each test instance its own file, so tests cannot share state.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"configurator-{Guid.NewGuid():N}.json");

    public ConfiguratorFunctionsTests()
    {
        // The seed holds a full broker section, a heartbeat key that Item does not map, and two
        // allowed origins.
        File.WriteAllText(_file, """
            {
              "RestUrl": "http://localhost:5000",
              "MessageBrokerSettings": { "HostName": "localhost", "Port": 5672, "UserName": "u", "Password": "p", "UseTLS": false, "CertPath": "", "CertPassphrase": "", "HeartbeatIntervalSeconds": 60 },
              "CORS": { "AllowedOrigins": [ "http://localhost:5000", "http://other" ] }
            }
            """);
    }

    public void Dispose() => File.Delete(_file);

    [Fact]
    public void SavedBrokerSettings_LoadBack_AndKeysNotInTheItemAreKept()
    {
        var item = new Item();
        Functions.LoadJsonIntoItem(_file, item);
        item.MqttHostName = "broker.local";
        item.MqttPort = "5671";
        item.BrokerUseTLS = true;

        // On failure, the error's message is shown as the assertion text.
        Assert.True(Functions.TrySaveJson(_file, item, out var error), error?.Message);

        var loaded = new Item();
        Functions.LoadJsonIntoItem(_file, loaded);
        Assert.Equal("broker.local", loaded.MqttHostName);
        Assert.Equal("5671", loaded.MqttPort);
        Assert.True(loaded.BrokerUseTLS);
        var text = File.ReadAllText(_file);
        // Keys that Item doesn't map, such as the heartbeat, must survive the save.
        Assert.Contains("\"HeartbeatIntervalSeconds\": 60", text);
        // The second origin must also survive the save.
        Assert.Contains("http://other", text);
    }

    [Fact]
    public void Save_WritesOnlyKeysTheFileHas()
    {
        var item = new Item { ClientSite = "site", MqttHostName = "localhost" };

        Assert.True(Functions.TrySaveJson(_file, item, out _));

        // ClientSite is set on the item but missing from the file, so it must not be written.
        Assert.DoesNotContain("ClientSite", File.ReadAllText(_file));
    }

    [Fact]
    public void Load_KeepsValuesAlreadySet()
    {
        var item = new Item { MqttHostName = "set-before" };

        Functions.LoadJsonIntoItem(_file, item);

        // A field that is already set keeps its value through the load.
        Assert.Equal("set-before", item.MqttHostName);
        // A field left unset is filled from the file.
        Assert.Equal("u", item.MqttUserName);
    }

    [Fact]
    public void WebSwitches_LoadAndSave_UnderBlazorUISettings()
    {
        // Overwrites the seed with a file that has only the web section.
        File.WriteAllText(_file, """{ "BlazorUISettings": { "BaseUrl": "http://a", "AlarmNoteRequired": true, "LoggingEnabled": false } }""");
        var item = new Item();
        Functions.LoadJsonIntoItem(_file, item);
        Assert.Equal((true, false), (item.AlarmNoteRequired, item.LoggingEnabled));

        // The web section writes the switches with its address.
        (item.BaseUrl, item.AlarmNoteRequired, item.LoggingEnabled) = ("http://a", false, true);
        Assert.True(Functions.TrySaveJson(_file, item, out _));

        // Reads the raw JSON back to check the saved booleans without going through Item.
        var saved = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(_file))!["BlazorUISettings"]!;
        Assert.Equal((false, true), ((bool)saved["AlarmNoteRequired"]!, (bool)saved["LoggingEnabled"]!));
    }

    [Fact]
    public void EditedBaseUrl_SavedAndLoadedBack()
    {
        File.WriteAllText(_file, """{ "BlazorUISettings": { "BaseUrl": "http://a" } }""");
        // Saves an item that sets only BaseUrl over a file that already has one.
        Assert.True(Functions.TrySaveJson(_file, new Item { BaseUrl = "http://b" }, out _));

        var loaded = new Item();
        Functions.LoadJsonIntoItem(_file, loaded);

        Assert.Equal("http://b", loaded.BaseUrl);
    }

    [Fact]
    public void Load_EmptyOrigins_LeavesTheOriginUnset()
    {
        File.WriteAllText(_file, """{ "CORS": { "AllowedOrigins": [] }, "RestUrl": "http://a" }""");
        var item = new Item();

        Functions.LoadJsonIntoItem(_file, item);

        // An empty origins array leaves AllowedOrigins null.
        Assert.Null(item.AllowedOrigins);
        // The empty origins array does not stop other keys from loading.
        Assert.Equal("http://a", item.RestUrl);
    }

    [Fact]
    public void Save_ToMissingFile_ReturnsFalseWithTheError()
    {
        // Saving does not create a missing file: it returns false, and the error is a
        // FileNotFoundException.
        Assert.False(Functions.TrySaveJson(_file + ".missing", new Item(), out var error));
        Assert.IsType<FileNotFoundException>(error);
    }
}
