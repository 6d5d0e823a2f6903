/*
 * Builds a per-day report for the range picked on two calendars. On Run, registrations in the
 * range are read once from usr_users. Each day from start to end then becomes a log element
 * holding the day, that day's ClientCollection count and its registration count, with every second
 * element flagged odd. The XML is rendered through adm_log.xsl into the Xml control.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Log;
using cylaria.Authentication;
using System.Xml;

namespace cylaria.Admin
{
	public class adm_log : System.Web.UI.UserControl
	{
		protected Calendar cldFrom;
		protected Calendar cldTo;
		protected Button btnRun;
		protected System.Web.UI.WebControls.Xml xml;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			btnRun.Click += new EventHandler(btnRun_Click);
			this.Load += new EventHandler(adm_log_Load);
			base.OnInit(e);
		}

		#endregion

		/// <summary>
		/// Counts rows whose registeddate falls on the same calendar day as d, ignoring the time.
		/// The whole table is scanned once per reported day.
		/// </summary>
		private int CountRegister(DateTime d, DataTable dt)
		{
			int counter = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				DateTime registerDate = Convert.ToDateTime(dt.Rows[i]["registeddate"]);
				if ((registerDate.Year == d.Year) && (registerDate.Month == d.Month) && (registerDate.Day == d.Day))
					counter++;
			}
			return counter;
		}
		private DataTable LoadRegisters(DateTime from, DateTime to)
		{
			// Bounds span the first day from 0:0 through the last day at 23:59, written as
			// year-month-day without zero padding.
			string fromDate = from.Year.ToString() + "-" + from.Month.ToString() + "-" + from.Day + " 0:0";
			string toDate = to.Year.ToString() + "-" + to.Month.ToString() + "-" + to.Day + " 23:59";
			string sql = "select username, registeddate from usr_users where (registeddate >= '" + fromDate + "') and (registeddate <= '" + toDate + "')"; 
			return DataFactory.SelectTable(sql);
		}
		private XmlDocument GenList()
		{
			DateTime from, to;
			// A reversed range yields null, and that null is still passed to XMLTransform.
			if (cldFrom.SelectedDate > cldTo.SelectedDate) return null;
			else
			{
				from = cldFrom.SelectedDate;
				to = cldTo.SelectedDate;
				DataTable dtRegister = LoadRegisters(from, to);
				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<logs></logs>");
				XmlElement logs = doc.DocumentElement;
				bool odd = false;
				// Days truncates the difference to whole days and from advances one day per pass.
				// With both dates at midnight, a three-day span yields three elements and equal
				// dates yield one.
				while (to.Subtract(from).Days >= 0)
				{
					ClientCollection users = new ClientCollection();
					users.LoadDate(from);
					int countRegs = CountRegister(from, dtRegister);
					XmlElement log = doc.CreateElement("log");
					CommonFunction.AddNode(doc, log, "date", from.ToString("dd-MM"));
					CommonFunction.AddNode(doc, log, "users", users.CountClient.ToString());
					CommonFunction.AddNode(doc, log, "regs", countRegs.ToString());
					if (odd) CommonFunction.AddNode(doc, log, "odd", "true");
					logs.AppendChild(log);
					from = from.AddDays(1);
					odd = (odd == true) ? false : true;
				}
				return doc;
			}
		}
		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{
				XmlDocument doc = GenList();
				string xslFile = UrlProvider.RootFolder + "/portal/admin/adm_log.xsl";
				CommonFunction.XMLTransform(this.xml, xslFile, doc);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_log_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				cldFrom.SelectedDate = DateTime.Now;
			}
		}


	}
}
