using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Other;
using VelteNia.Business.Contracts;

namespace VelteNia.Business.Dynamics365
{
    public class DeadlineService : IDeadlineService
    {
        private readonly IDeadlineRepository _deadlineRepository;

        public DeadlineService(IDeadlineRepository deadlineRepository)
        {
            _deadlineRepository = deadlineRepository;
        }

        public Task<Deadline> GetDeadline()
        {
            try
            {
                // If this call throws before returning a task, null comes back instead, so callers
                // must check for null before awaiting.
                return _deadlineRepository.GetDeadline();
            }
            catch
            {
                return null;
            }
        }
    }
}
