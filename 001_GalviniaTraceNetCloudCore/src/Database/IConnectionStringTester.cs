/*
 * Tests whether a connection string works, returning false with failure text through errorMessage.
 */
namespace Galvinia.TraceNetCloud.Core.Database
{
    public interface IConnectionStringTester
    {
        bool TryTestConnectionString(out string errorMessage, string connectionString = null);

    }
}
