/*
 * Async set list operations shaped like IGigRepository, except that Get needs the CAE number as
 * well as the id; List takes Int16 start and count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.SetLists;

namespace VelteNia.BDO.Contracts
{
    public interface ISetlistRepository
    {
        Task<IEnumerable<SetList>> List(string caeNumber, Int16 start, Int16 count);
        Task<SetList> Get(string caeNumber, string id);
        Task<SetList> Add(SetList setlist);
        Task<SetList> Update(SetList setlist);
        Task Delete(SetList setlist);
    }
}
