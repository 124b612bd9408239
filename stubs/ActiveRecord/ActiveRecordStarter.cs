// Stand-in for Castle ActiveRecord's starter (Castle ActiveRecord is served by no registry): writes one
// NHibernate hbm mapping per [ActiveRecord] class of the assembly and builds the session factory from it.
using System;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Castle.ActiveRecord.Framework;
using NHibernate;

namespace Castle.ActiveRecord
{
    public static class ActiveRecordStarter
    {
        internal static ISessionFactory SessionFactory { get; private set; }

        public static void Initialize(Assembly assembly, IConfigurationSource source)
        {
            var cfg = new NHibernate.Cfg.Configuration().SetProperties(source.Properties);
            foreach (Type type in assembly.GetTypes().Where(t => t.IsDefined(typeof(ActiveRecordAttribute), false)))
            {
                cfg.AddXml(Mapping(type), type.FullName);
            }
            // A second Initialize here builds a new factory that replaces the old one, where
            // Castle ActiveRecord throws for being initialized more than once.
            SessionFactory = cfg.BuildSessionFactory();
        }

        private static string Mapping(Type type)
        {
            var table = type.GetCustomAttribute<ActiveRecordAttribute>();
            var xml = new StringBuilder();
            xml.AppendFormat("<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\" default-lazy=\"false\"><class name=\"{0}\" table=\"{1}\">",
                Escape(type.AssemblyQualifiedName), Escape(table.Table));
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo p in properties)
            {
                var pk = p.GetCustomAttribute<PrimaryKeyAttribute>();
                if (pk != null)
                {
                    string generator = pk.Generator == PrimaryKeyType.Assigned || (pk.Generator == PrimaryKeyType.Native && p.PropertyType == typeof(string)) ? "assigned" : "native";
                    xml.AppendFormat("<id name=\"{0}\" column=\"{1}\"{2}><generator class=\"{3}\"/></id>",
                        p.Name, Escape(pk.Column ?? p.Name), pk.Length > 0 ? " length=\"" + pk.Length + "\"" : "", generator);
                }
                else if (p.IsDefined(typeof(CompositeKeyAttribute)))
                {
                    xml.AppendFormat("<composite-id name=\"{0}\" class=\"{1}\">", p.Name, Escape(p.PropertyType.AssemblyQualifiedName));
                    foreach (PropertyInfo k in p.PropertyType.GetProperties())
                    {
                        var kp = k.GetCustomAttribute<KeyPropertyAttribute>();
                        if (kp != null)
                        {
                            xml.Append(Column("key-property", k, kp));
                        }
                    }
                    xml.Append("</composite-id>");
                }
            }
            foreach (PropertyInfo p in properties)
            {
                var prop = p.GetCustomAttribute<PropertyAttribute>();
                if (prop != null)
                {
                    xml.Append(Column("property", p, prop));
                }
            }
            return xml.Append("</class></hibernate-mapping>").ToString();
        }

        private static string Column(string element, PropertyInfo p, PropertyAttribute a)
        {
            var xml = new StringBuilder();
            xml.AppendFormat("<{0} name=\"{1}\" column=\"{2}\"", element, p.Name, Escape(a.Column ?? p.Name));
            if (a.Length > 0)
            {
                xml.AppendFormat(" length=\"{0}\"", a.Length);
            }
            if (element == "property")
            {
                xml.AppendFormat(" not-null=\"{0}\" insert=\"{1}\" update=\"{2}\"", Bool(a.NotNull), Bool(a.Insert), Bool(a.Update));
            }
            return xml.Append("/>").ToString();
        }

        private static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        private static string Escape(string text)
        {
            return SecurityElement.Escape(text);
        }
    }
}
