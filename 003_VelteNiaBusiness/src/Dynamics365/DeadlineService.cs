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
                // If this call throws before returning a task, the failure comes back as the task's,
                // so callers see it when they await.
                return _deadlineRepository.GetDeadline();
            }
            catch (System.Exception exception)
            {
                return Task.FromException<Deadline>(exception);
            }
        }
    }
}
