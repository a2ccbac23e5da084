/*
 * Gets and sets a user name through a pair of methods.
 */
namespace Galvinia.TraceNetCloud.Core.Interface
{
    public interface IUserProvider
    {
        string GetUserName();

        void SetUserName(string username);
    }
}
