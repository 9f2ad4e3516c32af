/*
 * Entity with id, name, age and sex, each held in a private field. The virtual properties and the
 * public parameterless constructor let NHibernate create proxies and let ToList create instances.
 */
namespace NH.Data
{
   public class People
    {
        public  People() { }

        private int _id;
        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;
        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private int _age;
        public virtual int Age
        {
            get { return _age; }
            set { _age = value; }
        }

        private string _sex;
        public virtual string Sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
    }
}
