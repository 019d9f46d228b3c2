/*
 * One parameterless asynchronous call that returns a single Deadline.
 */
using System.Threading.Tasks;

using VelteNia.BDO.Other;

namespace VelteNia.Business.Contracts
{
    public interface IDeadlineService
    {
        Task<Deadline> GetDeadline();
    }
}
