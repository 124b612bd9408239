// Stand-in for Castle ActiveRecord's mediators (Castle ActiveRecord is served by no registry). Each call opens
// and closes its own NHibernate session, so what it returns is detached from the database.
using System;
using System.Linq;
using Castle.ActiveRecord.Framework;
using NHibernate;
using NHibernate.Criterion;

namespace Castle.ActiveRecord
{
    public class ActiveRecordMediator
    {
        public static void SaveAndFlush(object instance)
        {
            InTransaction(session => session.SaveOrUpdate(instance));
        }

        public static void UpdateAndFlush(object instance)
        {
            InTransaction(session => session.Update(instance));
        }

        public static ISessionFactoryHolder GetSessionFactoryHolder()
        {
            return new SessionFactoryHolder();
        }

        protected static void InTransaction(Action<ISession> work)
        {
            using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                work(session);
                transaction.Commit();
            }
        }

        protected static TResult InSession<TResult>(Func<ISession, TResult> work)
        {
            using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
            {
                return work(session);
            }
        }

        private class SessionFactoryHolder : ISessionFactoryHolder
        {
            /// <summary>
            /// The type is ignored and each call opens a session on the one factory, whereas Castle
            /// ActiveRecord's holder picks the factory registered for the type's root type.
            /// </summary>
            public ISession CreateSession(Type type)
            {
                return ActiveRecordStarter.SessionFactory.OpenSession();
            }
        }
    }

    public class ActiveRecordMediator<T> : ActiveRecordMediator where T : class
    {
        public static void Delete(T instance)
        {
            InTransaction(session => session.Delete(instance));
        }

        /// <summary>The first row the criteria find, or null.</summary>
        public static T FindFirst(DetachedCriteria criteria)
        {
            return SlicedFindAll(0, 1, criteria).FirstOrDefault();
        }

        public static T[] FindAll(DetachedCriteria criteria)
        {
            return InSession(session => criteria.GetExecutableCriteria(session).List<T>().ToArray());
        }

        /// <summary>Counts on a copy, so the criteria keep no row-count projection.</summary>
        public static int Count(DetachedCriteria criteria)
        {
            return InSession(session => Convert.ToInt32(CriteriaTransformer.TransformToRowCount(criteria).GetExecutableCriteria(session).UniqueResult()));
        }

        public static T[] SlicedFindAll(int firstResult, int maxResults, DetachedCriteria criteria)
        {
            return InSession(session => criteria.GetExecutableCriteria(session).SetFirstResult(firstResult).SetMaxResults(maxResults).List<T>().ToArray());
        }
    }
}
