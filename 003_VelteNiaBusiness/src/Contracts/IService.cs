/*
 * Generic async create, read, update and delete for T; List takes a caeNumber plus short start and
 * count values, which keeps both within 16-bit range.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelteNia.Business.Contracts
{
    public interface IService<T>
    {
        Task<IEnumerable<T>> List(string caeNumber, short start, short count);

        Task<T> Get(string id);

        Task<T> Add(T entity);

        Task<T> Update(T entity);

        Task Delete(T entity);
    }
}
