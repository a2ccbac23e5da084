/*
 * Checks that GenesisServerSettingsProvider and the JSON configuration registered by
 * AddConfiguration read appsettings.json and config.json from the application base directory. It
 * also checks that a missing config.json fails construction and that
 * GenesisServerConfigurationWriter changes one key without losing the others. Because the files
 * live in a directory shared by the whole test run, the constructor moves any existing copies into
 * memory and deletes them, so each test starts with neither file. Dispose then writes the saved
 * copies back or deletes what the test wrote, and the collection keeps these tests from running
 * alongside others.
 */
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.IoC;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Core;

/// <summary>
/// The provider reads the settings files from the base directory, so these tests write them there
/// and run apart from every other test; files already there are put back afterwards.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class BaseDirectorySettingsFilesCollection
{
    /// <summary>
    /// The same constant names the collection definition and appears in the Collection attribute on
    /// the test class, which ties the two together.
    /// </summary>
    public const string Name = "Settings files in the base directory";
}

[Collection(BaseDirectorySettingsFilesCollection.Name)]
public class GenesisServerSettingsProviderTests : IDisposable
{
    private static readonly string[] FileNames = { "appsettings.json", "config.json" };
    /// <summary>
    /// This holds the contents of each file that existed before the test, keyed by full path, so
    /// Dispose can write back exactly those files.
    /// </summary>
    private readonly Dictionary<string, string> _savedFiles = new();

    public GenesisServerSettingsProviderTests()
    {
        foreach (var path in FileNames.Select(InBaseDirectory).Where(File.Exists))
        {
            _savedFiles[path] = File.ReadAllText(path);
            File.Delete(path);
        }
    }

    public void Dispose()
    {
        foreach (var path in FileNames.Select(InBaseDirectory))
        {
            // A file that did not exist before is deleted. File.Delete does not throw when the
            // test never wrote that file either.
            if (_savedFiles.TryGetValue(path, out var text)) File.WriteAllText(path, text);
            else File.Delete(path);
        }
    }

    [Fact]
    public void Reads_appsettings_json_and_config_json()
    {
        File.WriteAllText(InBaseDirectory("appsettings.json"),
            """{ "RestUrl": "http://localhost:5000", "MessageBrokerSettings": { "HostName": "localhost", "Port": 5672 } }""");
        File.WriteAllText(InBaseDirectory("config.json"),
            """{ "SettingReceiverSettings": { "QueueName": "settingreceiver", "QueueTopicFilters": [ "*.*.settings.#" ], "MessagePreFetchCount": 50 } }""");

        var provider = new GenesisServerSettingsProvider();

        var appSettings = provider.GetAppSettings();
        Assert.Equal("http://localhost:5000", appSettings.RestUrl);
        Assert.Equal("localhost", appSettings.MessageBrokerSettings.HostName);
        Assert.Equal(5672, appSettings.MessageBrokerSettings.Port);
        var settingReceiver = provider.GetConfigSettings().SettingReceiverSettings;
        Assert.Equal("settingreceiver", settingReceiver.QueueName);
        // QueueTopicFilters comes from a JSON array; the test expects it to hold the one filter
        // string.
        Assert.Equal(new[] { "*.*.settings.#" }, settingReceiver.QueueTopicFilters);
        Assert.Equal(50, settingReceiver.MessagePreFetchCount);
        // Keys the file leaves out keep their defaults.
        Assert.Equal(300, settingReceiver.HeartbeatIntervalSeconds);
    }

    [Fact]
    public void The_registered_json_configuration_reads_appsettings_json_and_config_json()
    {
        File.WriteAllText(InBaseDirectory("appsettings.json"), """{ "RestUrl": "http://localhost:5000" }""");
        File.WriteAllText(InBaseDirectory("config.json"), """{ "SettingReceiverSettings": { "QueueName": "settingreceiver" } }""");
        var services = new ServiceCollection();
        services.AddConfiguration();

        var configuration = services.BuildServiceProvider().GetRequiredService<IJsonConfiguration>();

        // Nested keys are addressed with a colon between the section and the key, and the keys
        // from both files appear in one configuration.
        Assert.Equal("http://localhost:5000", configuration["RestUrl"]);
        Assert.Equal("settingreceiver", configuration["SettingReceiverSettings:QueueName"]);
    }

    [Fact]
    public void A_missing_config_json_fails_construction()
    {
        File.WriteAllText(InBaseDirectory("appsettings.json"), """{ "RestUrl": "http://localhost:5000" }""");

        // The constructor has removed any config.json, so only appsettings.json exists here.
        Assert.Throws<FileNotFoundException>(() => new GenesisServerSettingsProvider());
    }

    [Fact]
    public void Updating_a_key_in_an_environment_file_keeps_its_other_settings()
    {
        // A temporary directory keeps this test away from the base-directory files that the other
        // tests share.
        var directory = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(directory, "appsettings.Production.json"), """{ "RestUrl": "http://a", "LogLevel": "Info" }""");

        // The return value is ignored; a null error is taken as success.
        GenesisServerConfigurationWriter.TryUpdateSettings(directory, "appsettings.Production.json", "RestUrl", "http://b", out var error);

        Assert.Null(error);
        Assert.Equal("""{"RestUrl":"http://b","LogLevel":"Info"}""",
            Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(directory, "appsettings.Production.json"))).ToString(Newtonsoft.Json.Formatting.None));
    }

    private static string InBaseDirectory(string fileName) =>
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
}
