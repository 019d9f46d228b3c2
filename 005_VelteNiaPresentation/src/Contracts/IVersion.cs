/*
 * Declares a contract exposing a version as one read-only string.
 */
namespace VelteNia.Presentation.Contracts
{
    public interface IVersion
    {
        string Value { get; }
    }
}
