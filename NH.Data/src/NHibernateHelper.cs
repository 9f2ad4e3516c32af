/*
 * Builds a session factory from DBConnect.cfg.xml in the application base directory when
 * constructed, then opens new sessions from it. Each new helper reads the configuration and builds
 * its own factory.
 */
using System;
using System.IO;
using NHibernate;
using NHibernate.Cfg;

namespace NH.Data
{
   public  class NHibernateHelper
    {
        private ISessionFactory _sessionFactory;
        public NHibernateHelper()
        {
            _sessionFactory = GetSessionFactory();
        }
       private ISessionFactory GetSessionFactory()
        {
            return new Configuration().Configure(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DBConnect.cfg.xml")).BuildSessionFactory();
        }
       public ISession GetSession()
        {
            return  _sessionFactory.OpenSession();
        }
    }
}
