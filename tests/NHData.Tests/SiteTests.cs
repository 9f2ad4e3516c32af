/*
 * Drives the Default.aspx page over HTTP. One test checks that a GET renders a person created
 * directly through NHData. The other checks that posting btnAdd back renders exactly one more grid
 * row. Rows counts table rows by regex, and Field scrapes a hidden input's value by its id.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using NH.Data;
using Xunit;

namespace NHData.Tests
{
    // Needs the site running as "bash run.sh test" starts it.
    public class SiteTests
    {
        const string Url = "http://127.0.0.1:8080/Default.aspx";
        /// <summary>
        /// UTF8 decoding lets the Chinese Sex values in the page match the literals.
        /// </summary>
        readonly WebClient web = new WebClient { Encoding = Encoding.UTF8 };

        static int Rows(string page)
        {
            // Only a <tr> followed by a <td> counts, so a header row of <th> cells is left out.
            return Regex.Matches(page, @"<tr>\s*<td>").Count;
        }

        static string Field(string page, string name)
        {
            // A failed match yields an empty Group value, so a missing field posts as "".
            return Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void PageShowsEveryPerson()
        {
            int id = new NH.Data.NHData().Create(new People { Name = "Web", Age = 7, Sex = "女" });
            Assert.Contains("<td>" + id + "</td><td>Web</td><td>7</td><td>女</td>", web.DownloadString(Url));
        }

        [Fact]
        public void AddShowsTheGridWithTheNewPerson()
        {
            string page = web.DownloadString(Url);
            // ASP.NET WebForms checks a postback against these two hidden fields, so they are
            // copied from the page just fetched.
            var form = new NameValueCollection { { "__VIEWSTATE", Field(page, "__VIEWSTATE") },
                { "__EVENTVALIDATION", Field(page, "__EVENTVALIDATION") }, { "btnAdd", "Add" } };
            string after = Encoding.UTF8.GetString(web.UploadValues(Url, form));
            // Expects exactly one extra row, which holds only if nothing else writes between the
            // two requests.
            Assert.Equal(Rows(page) + 1, Rows(after));
            Assert.Matches(@"<td>\d+</td><td>10010</td><td>男</td>", after);
        }
    }
}
