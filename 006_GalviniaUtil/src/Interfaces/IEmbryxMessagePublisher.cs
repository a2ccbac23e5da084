/*
 * A single parameterless publish operation that returns no result to the caller.
 */
namespace Galvinia.Util.Interfaces
{
    public interface IEmbryxMessagePublisher
    {
        void PublishMessages();
    }
}
