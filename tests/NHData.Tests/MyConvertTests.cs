/*
 * Checks the ToList<People> extension on DataTable by building small tables through Table and
 * asserting which People values come out. The untyped age column lets one test mix an int with a
 * numeric string, and the other mix DBNull with a non-integer string.
 */
using System;
using System.Data;
using NH.Data;
using Xunit;

namespace NHData.Tests
{
    public class MyConvertTests
    {
        /// <summary>
        /// Each row array must give values in column order id, NAME, age. DataTable.Rows.Add maps
        /// entries by position.
        /// </summary>
        static DataTable Table(params object[][] rows)
        {
            var dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("NAME", typeof(string));
            // typeof(object) lets a row carry 30, "41" or DBNull unchanged, so the conversion to
            // People has to decide the int type.
            dt.Columns.Add("age", typeof(object));
            foreach (var r in rows) dt.Rows.Add(r);
            return dt;
        }

        [Fact]
        public void RowsBecomePeopleMatchingColumnsWithoutCase()
        {
            var list = Table(new object[] { 1, "Ann", 30 }, new object[] { 2, "Bob", "41" }).ToList<People>();
            Assert.Equal(2, list.Count);
            Assert.Equal(new object[] { 1, "Ann", 30, null }, new object[] { list[0].Id, list[0].Name, list[0].Age, list[0].Sex });
            Assert.Equal(new object[] { 2, "Bob", 41 }, new object[] { list[1].Id, list[1].Name, list[1].Age });
        }

        [Fact]
        public void DbNullLeavesDefaultAndNonNumberThrows()
        {
            var p = Table(new object[] { 3, DBNull.Value, DBNull.Value }).ToList<People>()[0];
            Assert.Equal(new object[] { 3, null, 0 }, new object[] { p.Id, p.Name, p.Age });
            // "4.5" is not an integer string, so converting it for Age is expected to throw
            // FormatException rather than yield 4.
            Assert.Throws<FormatException>(() => Table(new object[] { 4, "Cy", "4.5" }).ToList<People>());
        }
    }
}
