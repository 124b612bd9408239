/*
 * Builds NHibernate criteria queries for any ActiveRecord entity type from lists of Parameter
 * conditions and SortOrder entries, and passes single entities to ActiveRecordMediator for insert,
 * update and delete. FindOne, Find and FindPagination each turn the conditions into restrictions
 * through their own copy of the same operator switch, then add the orders. FindPagination runs a
 * count and then a sliced query on one criteria object, adding the orders between the two calls.
 * The delete by conditions uses FindOne to locate its target. No state is kept between calls,
 * since each query method starts from a fresh DetachedCriteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using NHibernate.Criterion;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IRepositories;

namespace SyraZo.Repositories
{
    /// <summary>
    /// Shared data access for ActiveRecord entities. Conditions are combined with AND and sort
    /// orders apply in list order. A null or empty list means no filter or no sort.
    /// </summary>
    public class CommonRepository<T>:ICommonRepository<T> where T : class, new()
    {
        /// <summary>
        /// SaveAndFlush sends the insert to the database before returning, so generated keys and
        /// constraint errors show up here rather than at a later flush.
        /// </summary>
        public virtual void InsertEntity(T entity)
        {
            ActiveRecordMediator.SaveAndFlush(entity);
        }

        /// <summary>
        /// Unlike the insert and delete methods, this one is not virtual, so a derived repository
        /// such as the cash-book one cannot replace it. UpdateAndFlush writes the change at once.
        /// </summary>
        public void UpdateEntity(T entity)
        {
            ActiveRecordMediator.UpdateAndFlush(entity);
        }

        /// <summary>
        /// Deletes only the first match and does nothing when none matches. The lookup runs twice,
        /// so another writer can change the result in between.
        /// </summary>
        public virtual void DeleteEntity(List<Parameter> conditions)
        {
            // FindOne is called with null orders, so when several rows match, the row that gets
            // deleted is whichever the database returns first and is not fixed.
            if (FindOne(conditions, null) != null)
            {
                T originalEntity = FindOne(conditions, null);
                ActiveRecordMediator<T>.Delete(originalEntity);
            }
        }

        /// <summary>
        /// Deletes the given instance directly, with no lookup, so the caller must already hold the
        /// entity to remove.
        /// </summary>
        public virtual void DeleteEntity(T entity)
        {
            ActiveRecordMediator<T>.Delete(entity);
        }

        public virtual T FindOne(List<Parameter> conditions, List<SortOrder> orders)
        {
            // Each condition names a mapped property, not a column. An operator not in the switch
            // is silently ignored, so that condition widens the result.
            DetachedCriteria criteria = DetachedCriteria.For<T>();
            // A null list and an empty list are handled the same way: the criteria then has no
            // restriction and covers every row of T.
            if (conditions != null && conditions.Count > 0)
            {
                foreach (Parameter p in conditions)
                {
                    switch (p.Operator)
                    {
                        case ConditionType.EqualTo:
                            criteria.Add(Restrictions.Eq(p.Name, p.Value));
                            break;
                        case ConditionType.GreaterEqualThan:
                            criteria.Add(Restrictions.Ge(p.Name, p.Value));
                            break;
                        case ConditionType.GreaterThan:
                            criteria.Add(Restrictions.Gt(p.Name, p.Value));
                            break;
                        case ConditionType.LessEqualThan:
                            criteria.Add(Restrictions.Le(p.Name, p.Value));
                            break;
                        case ConditionType.LessThan:
                            criteria.Add(Restrictions.Lt(p.Name, p.Value));
                            break;
                        // NullValue, NotNullValue, EmptyString and NullOrEmpty use only the
                        // property name; whatever is in p.Value is not read for them.
                        case ConditionType.NullValue:
                            criteria.Add(Restrictions.IsNull(p.Name));
                            break;
                        case ConditionType.EmptyString:
                            // Matches only the empty string. A null value does not match, so use
                            // NullOrEmpty when both should count.
                            criteria.Add(Restrictions.Eq(p.Name, string.Empty));
                            break;
                        case ConditionType.NullOrEmpty:
                            // Matches both null and "", since either can mean "no value" in the
                            // data.
                            criteria.Add(new OrExpression(Restrictions.IsNull(p.Name), Restrictions.Eq(p.Name, string.Empty)));
                            break;
                        case ConditionType.NotNullValue:
                            criteria.Add(Restrictions.IsNotNull(p.Name));
                            break;
                        case ConditionType.Between:
                            // Between uses LowValue and HighValue, not Value, and both ends are
                            // included; for example, 1 and 5 matches 1, 3 and 5 but not 6.
                            criteria.Add(Restrictions.Between(p.Name, p.LowValue, p.HighValue));
                            break;
                        case ConditionType.In:
                            // Values must not be null. An empty list yields an IN with nothing in
                            // it, which matches no rows.
                            criteria.Add(Restrictions.In(p.Name, p.Values.ToArray()));
                            break;
                        case ConditionType.LikeMatch:
                            // Anywhere wraps the value in %, so "ab" matches "xaby". The value
                            // must be a string or the cast throws.
                            criteria.Add(Restrictions.Like(p.Name, (string)p.Value, MatchMode.Anywhere));
                            break;
                        default:
                             break;
                    }
                }
            }
            // The first entry is the primary sort, and each later entry only orders rows that tie
            // on all the earlier ones.
            if (orders != null && orders.Count > 0)
            {
                foreach (SortOrder o in orders)
                {
                    if (o.Descending)
                    {
                        criteria.AddOrder(Order.Desc(o.Name));
                    }
                    else
                    {
                        criteria.AddOrder(Order.Asc(o.Name));
                    }
                }
            }
            
           
           // Returns null when nothing matches. Without orders, which row counts as first is not
           // defined.
            return ActiveRecordMediator<T>.FindFirst(criteria);
            
        }

        public virtual List<T> Find(List<Parameter> conditions, List<SortOrder> orders)
        {
            // The operator switch below repeats the one in FindOne and FindPagination. A change to
            // one operator must be made in all three copies, or the same conditions would select
            // different rows in each method.
            DetachedCriteria criteria = DetachedCriteria.For<T>();
            if (conditions != null && conditions.Count > 0)
            {
                foreach (Parameter p in conditions)
                {
                    switch (p.Operator)
                    {
                        case ConditionType.EqualTo:
                            criteria.Add(Restrictions.Eq(p.Name, p.Value));
                            break;
                        case ConditionType.GreaterEqualThan:
                            criteria.Add(Restrictions.Ge(p.Name, p.Value));
                            break;
                        case ConditionType.GreaterThan:
                            criteria.Add(Restrictions.Gt(p.Name, p.Value));
                            break;
                        case ConditionType.LessEqualThan:
                            criteria.Add(Restrictions.Le(p.Name, p.Value));
                            break;
                        case ConditionType.LessThan:
                            criteria.Add(Restrictions.Lt(p.Name, p.Value));
                            break;
                        case ConditionType.NullValue:
                            criteria.Add(Restrictions.IsNull(p.Name));
                            break;
                        case ConditionType.EmptyString:
                            criteria.Add(Restrictions.Eq(p.Name, string.Empty));
                            break;
                        case ConditionType.NullOrEmpty:
                            criteria.Add(new OrExpression(Restrictions.IsNull(p.Name), Restrictions.Eq(p.Name, string.Empty)));
                            break;
                        case ConditionType.NotNullValue:
                            criteria.Add(Restrictions.IsNotNull(p.Name));
                            break;
                        case ConditionType.Between:
                            criteria.Add(Restrictions.Between(p.Name, p.LowValue, p.HighValue));
                            break;
                        case ConditionType.In:
                            criteria.Add(Restrictions.In(p.Name, p.Values.ToArray()));
                            break;
                        case ConditionType.LikeMatch:
                            criteria.Add(Restrictions.Like(p.Name, (string)p.Value, MatchMode.Anywhere));
                            break;
                        default:
                            break;
                    }
                }
            }
            if (orders != null && orders.Count > 0)
            {
                foreach (SortOrder o in orders)
                {
                    if (o.Descending)
                    {
                        criteria.AddOrder(Order.Desc(o.Name));
                    }
                    else
                    {
                        criteria.AddOrder(Order.Asc(o.Name));
                    }
                }
            }

            // FindAll returns an array of every matching entity; ToList copies it into the List<T>
            // the interface expects.
            return ActiveRecordMediator<T>.FindAll(criteria).ToList();
        }

        /// <summary>
        /// pageIndex starts at 1. The offset skips (pageIndex - 1) * pageSize rows; for example,
        /// page 3 of size 20 starts after row 40. A pageIndex of 0 gives a negative offset.
        /// </summary>
        public virtual Pagination<T> FindPagination(int pageIndex, int pageSize, List<Parameter> conditions, List<SortOrder> orders)
        {
            // PageIndex and PageSize are stored exactly as passed, with no range check, so the
            // caller gets back the values it asked for even when they are out of range.
            Pagination<T> pagination = new Pagination<T>();
            pagination.PageIndex = pageIndex;
            pagination.PageSize = pageSize;
            // For example, page 1 gives an offset of 0, so the first page starts at the first
            // matching row, and page 2 of size 20 starts at row 21.
            int offset = (pageIndex - 1) * pageSize;
            // One criteria object serves both the count and the page query, so every condition
            // added here limits both RecordCount and Data.
            DetachedCriteria criteria = DetachedCriteria.For<T>();
            if (conditions != null && conditions.Count > 0)
            {
                foreach (Parameter p in conditions)
                {
                    switch (p.Operator)
                    {
                        case ConditionType.EqualTo:
                            criteria.Add(Restrictions.Eq(p.Name, p.Value));
                            break;
                        case ConditionType.GreaterEqualThan:
                            criteria.Add(Restrictions.Ge(p.Name, p.Value));
                            break;
                        case ConditionType.GreaterThan:
                            criteria.Add(Restrictions.Gt(p.Name, p.Value));
                            break;
                        case ConditionType.LessEqualThan:
                            criteria.Add(Restrictions.Le(p.Name, p.Value));
                            break;
                        case ConditionType.LessThan:
                            criteria.Add(Restrictions.Lt(p.Name, p.Value));
                            break;
                        case ConditionType.NullValue:
                            criteria.Add(Restrictions.IsNull(p.Name));
                            break;
                        case ConditionType.EmptyString:
                            criteria.Add(Restrictions.Eq(p.Name, String.Empty));
                            break;
                        case ConditionType.NullOrEmpty:
                            criteria.Add(new OrExpression(Restrictions.IsNull(p.Name), Restrictions.Eq(p.Name, string.Empty)));
                            break;
                        case ConditionType.NotNullValue:
                            criteria.Add(Restrictions.IsNotNull(p.Name));
                            break;
                        case ConditionType.Between:
                            criteria.Add(Restrictions.Between(p.Name, p.LowValue, p.HighValue));
                            break;
                        case ConditionType.In:
                            criteria.Add(Restrictions.In(p.Name, p.Values.ToArray()));
                            break;
                        case ConditionType.LikeMatch:
                            criteria.Add(Restrictions.Like(p.Name, (string)p.Value, MatchMode.Anywhere));
                            break;
                        default:
                            break;
                    }
                }
                
            }

            // The count is taken before the orders are added, because sorting does not change the
            // count and the count query should not carry an ORDER BY.
            pagination.RecordCount = ActiveRecordMediator<T>.Count(criteria);
            // Orders are added to the same criteria right after the count, so only the page query
            // below is sorted.
            if (orders != null && orders.Count > 0)
            {
                foreach (SortOrder o in orders)
                {
                    if (o.Descending)
                    {
                        criteria.AddOrder(Order.Desc(o.Name));
                    }
                    else
                    {
                        criteria.AddOrder(Order.Asc(o.Name));
                    }
                }
            }
            
            // Without orders, the rows on each page are not in a fixed order, so pages may overlap
            // or skip rows.
            pagination.Data = ActiveRecordMediator<T>.SlicedFindAll(offset, pageSize, criteria).ToList();
           
            // RecordCount and Data come from two separate queries, so a write between them can
            // make the count disagree with the rows. SlicedFindAll returns at most pageSize rows,
            // so the last page may be shorter, and a page past the end has no rows while
            // RecordCount still holds the full total.
            return pagination;
        }
    }
}
