/*
 * Lists people records in a grid and, on a button click, stores a randomly named record and then
 * rebinds the grid; one data object per request serves both steps and is disposed at unload.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NHibernateSample
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
          IList<NH.Data.People> dt =  data.getList() ;
          
          GridView1.DataSource = dt;
          GridView1.DataBind();
        
        }
        NH.Data.NHData data = new NH.Data.NHData();

        protected void btnAdd_click(object sender, EventArgs e)
        {

            var r = new Random();

            var info = new NH.Data.People
            {
                Name = r.Next(99999999).ToString(),
                Age = 10010,
                Sex = "男"
            };

            data.Create(info);
            // Rebinding after Create makes the grid show the new record, because Page_Load's
            // binding ran before this click handler.
            IList<NH.Data.People> dt = data.GetList();

            GridView1.DataSource = dt;
            GridView1.DataBind();




        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            data.Dispose();
        }






    }
}
