/*
 * Exposes the same Deadline lookup twice: async through a repository and synchronous through a web
 * service.
 */
using System.Threading.Tasks;
using VelteNia.BDO.Other;

namespace VelteNia.BDO.Contracts
{
    public interface IDeadlineRepository
    {
        Task<Deadline> GetDeadline();
    }

    public interface IDeadlineWebService
    {
        Deadline GetDeadline();
    }
}
