// Stand-in for Castle ActiveRecord's configuration and session-factory types (Castle ActiveRecord is served by no registry).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using NHibernate;

namespace Castle.ActiveRecord.Framework
{
    /// <summary>The NHibernate settings ActiveRecordStarter builds the session factory with.</summary>
    public interface IConfigurationSource
    {
        IDictionary<string, string> Properties { get; }
    }

    public interface ISessionFactoryHolder
    {
        ISession CreateSession(Type type);
    }
}

namespace Castle.ActiveRecord.Framework.Config
{
    /// <summary>
    /// Reads &lt;activerecord&gt;&lt;config&gt;&lt;add key="..." value="..."/&gt;&lt;/config&gt;&lt;/activerecord&gt;;
    /// the keys are NHibernate setting names, with or without the "hibernate." prefix.
    /// </summary>
    public class ActiveRecordSectionHandler : IConfigurationSectionHandler, IConfigurationSource
    {
        public IDictionary<string, string> Properties { get; private set; }

        public object Create(object parent, object configContext, XmlNode section)
        {
            var source = new ActiveRecordSectionHandler { Properties = new Dictionary<string, string>() };
            foreach (XmlElement add in section.SelectNodes("config/add"))
            {
                string key = add.GetAttribute("key");
                source.Properties[key.StartsWith("hibernate.") ? key.Substring(10) : key] = add.GetAttribute("value");
            }
            return source;
        }
    }
}
