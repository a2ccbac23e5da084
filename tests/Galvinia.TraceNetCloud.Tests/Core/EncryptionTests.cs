using Galvinia.TraceNetCloud.Core.Extensions;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Core;

/// <summary>
/// Checks that the Encrypt extension returns a non-null value that differs from its input and that
/// Decrypt turns back into that input, and that Decrypt returns null rather than throwing for
/// strings Encrypt did not produce.
/// </summary>
public class EncryptionTests
{
    [Fact]
    public void Encrypt_then_Decrypt_gives_back_the_input()
    {
        const string connectionString = "Server=localhost;Database=GenesisServer;User Id=sa;Password=p@ss";

        var encrypted = connectionString.Encrypt();

        Assert.NotNull(encrypted);
        Assert.NotEqual(connectionString, encrypted);
        Assert.Equal(connectionString, encrypted!.Decrypt());
    }

    [Theory]
    [InlineData("not an encrypted value")]
    [InlineData("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=")]
    public void Decrypt_of_a_value_that_was_not_encrypted_gives_null(string value)
    {
        Assert.Null(value.Decrypt());
    }
}
