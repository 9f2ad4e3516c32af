/*
 * Runs NHData's create, read, update and delete calls against a live database. Each test inserts
 * its own People through Create and finds them by the returned id, since rows from other tests
 * stay in the table. Reads go through a new NHData, so nothing depends on objects the first
 * instance holds. Parallel runs are switched off at assembly level, which keeps the shared table
 * and the descriptor count of the last test undisturbed.
 */
using System.IO;
using System.Linq;
using NH.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NHData.Tests
{
    // Needs the SQL Server stand-in (stubs/sqlserver.py) running with NH.Data/People.sql.
    public class NHDataTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own NHData here.
        /// </summary>
        readonly NH.Data.NHData data = new NH.Data.NHData();

        int Create(string name)
        {
            return data.Create(new People { Name = name, Age = 33, Sex = "女" });
        }

        [Fact]
        public void CreateReturnsTheIdThatGetListHolds()
        {
            int id = Create("Ann");
            var p = new NH.Data.NHData().GetList().Single(x => x.Id == id);
            Assert.Equal(new object[] { "Ann", 33, "女" }, new object[] { p.Name, p.Age, p.Sex });
        }

        [Fact]
        public void GetListBySqlHoldsOnlyIdsAboveOne()
        {
            Create("a");
            Create("b");
            // With two inserts, at least one new id differs from 1, so NotEmpty can hold even on
            // an empty table.
            var above = data.GetList().Where(p => p.Id > 1).Select(p => p.Id).OrderBy(i => i);
            Assert.NotEmpty(above);
            Assert.Equal(above, data.GetListBySql().Select(p => p.Id).OrderBy(i => i));
        }

        [Fact]
        public void UpdateRenamesThePerson()
        {
            int id = Create("Bob");
            // Update takes only an id, and the test expects it to set that person's Name to "wer".
            data.Update(id);
            Assert.Equal("wer", new NH.Data.NHData().Get(id).Name);
        }

        [Fact]
        public void DeleteRemovesThePerson()
        {
            int id = Create("Cy");
            data.Delete(id);
            Assert.Null(new NH.Data.NHData().Get(id));
        }

        [Fact]
        public void GetListReadsThePeopleThatSessionSees()
        {
            Create("Dee");
            // Rows are projected to anonymous types, which compare by value. Both lists are then
            // sorted by Id, because neither call promises an order.
            var rows = data.getList().Select(p => new { p.Id, p.Name, p.Age, p.Sex });
            Assert.Equal(data.GetList().Select(p => new { p.Id, p.Name, p.Age, p.Sex }).OrderBy(p => p.Id), rows.OrderBy(p => p.Id));
            // Each call gives its connection back to the pool, so more calls leave no more open.
            int open = Directory.GetFiles("/proc/self/fd").Length;
            // /proc/self/fd lists this process's open descriptors. Twenty further calls must not
            // raise the count taken before them.
            for (int i = 0; i < 20; i++) data.getList();
            Assert.True(Directory.GetFiles("/proc/self/fd").Length <= open);
        }
    }
}
