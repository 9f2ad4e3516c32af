/*
 * Holds one NHibernate session per instance and reads, creates, updates and deletes People through
 * it. The session opens in the constructor and closes in Dispose, so an instance belongs in a
 * using block and must not be used after disposal. Create, Delete and Update flush at once, so
 * their changes reach the database during the call. getList skips NHibernate entirely and maps the
 * rows with ToList.
 */
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Dialect.Function;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace NH.Data
{
    public partial class NHData : IDisposable
    {
         

        protected ISession Session { get; set; }

        public NHData()
        {
            Session = new NHibernateHelper().GetSession();
        }

        public void Dispose()
        {
            Session.Dispose();
        }

        public IList<People> GetList()
        {
            ICriteria crit = Session.CreateCriteria(typeof(People));
            return crit.List<People>();
        }

        public int Create(People p)
        {
            // Save returns the generated identifier as an object, which is converted to int here.
            var result = Session.Save(p);
            Session.Flush();
            return Convert.ToInt32(result);
        }

        public IList<People> GetListBySql()
        {
            // This HQL query returns the People whose id is greater than the bound value.
            return Session.CreateQuery("from People c where c.id>:id").SetString("id","1").List<People>();
        }

        public People Get(int id)
        {
            return Session.Get<People>(id);
        }

        public void Delete(int id)
        {
            People md = Get(id);
            Session.Delete(md);
            Session.Flush();

        }

        /// 更新对象
        public void Update(int id)
        {
            People md = Get(id);
            md.Name = "wer";
      
        
            Session.Update(md);
            Session.Flush();
        }
        public List<People> getList()
        {
            string strsql = "select * from people";
            // A separate connection is opened from the session's connection string, so the
            // returned objects are not tracked by the session.
            using (SqlConnection conn = new SqlConnection(Session.Connection.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(strsql, conn))
            using (SqlDataAdapter ssda = new SqlDataAdapter(cmd))
            {
                conn.Open();
                DataTable dt1 = new DataTable();
                ssda.Fill(dt1);
                return dt1.ToList<People>();
            }
        }

    }
}
