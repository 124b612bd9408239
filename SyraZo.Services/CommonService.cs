/*
 * Gives each entity type T the same insert, update, delete, single find, list find and paged find
 * operations by forwarding each call to a repository for T. Subclasses reuse these operations and
 * add their own repository fields for extra queries.
 */
using System.Collections.Generic;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class CommonService<T> : ICommonService<T> where T : class,new()
    {
        /// <summary>
        /// Resolved from Global once per service instance and shared by all methods here.
        /// </summary>
        protected ICommonRepository<T> repository = Global.GetInstance<ICommonRepository<T>>();

        public virtual void InsertEntity(T entity)
        {
            repository.InsertEntity(entity);
        }

        public virtual void UpdateEntity(T entity)
        {
            repository.UpdateEntity(entity);
        }

        public virtual void DeleteEntity(List<Parameter> conditions)
        {
            repository.DeleteEntity(conditions);
        }

        /// <summary>
        /// Unlike the other operations, this overload is not virtual, so subclasses cannot override
        /// it.
        /// </summary>
        public void DeleteEntity(T entity)
        {
            repository.DeleteEntity(entity);
        }

        public virtual T FindOne(List<Parameter> conditions, List<SortOrder> orders)
        {
            return repository.FindOne(conditions, orders);
        }

        public virtual List<T> Find(List<Parameter> conditions, List<SortOrder> orders)
        {
            return repository.Find(conditions, orders);
        }

        /// <summary>
        /// Page index and size are passed through unchecked; their base and bounds are set by the
        /// repository.
        /// </summary>
        public virtual Pagination<T> FindPagination(int pageIndex, int pageSize, List<Parameter> conditions, List<SortOrder> orders)
        {
            return repository.FindPagination(pageIndex, pageSize, conditions, orders);
        }
    }
}
