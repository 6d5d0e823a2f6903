/*
 * Sends one e-mail from an admin form. Send converts the plain-text body with
 * CommonFunction.ToHtmlContent, then passes recipient, subject and HTML body to
 * CommonFunction.SendMail.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_sendemail : System.Web.UI.UserControl
	{
		protected TextBox txtTo;
		protected TextBox txtSubject;
		protected TextBox txtContent;
		protected Button btnSend;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			btnSend.Click += new EventHandler(btnSend_Click);
			this.Load += new EventHandler(adm_sendemail_Load);
			base.OnInit(e);
		}

		#endregion

		private void btnSend_Click(object sender, EventArgs e)
		{
			try
			{
				string body = CommonFunction.ToHtmlContent(txtContent.Text);
				// No success message is produced. Output appears only when an exception is thrown,
				// as its message written into the response. The load handler does nothing.
				CommonFunction.SendMail(txtTo.Text, txtSubject.Text, body);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_sendemail_Load(object sender, System.EventArgs e)
		{
		}
	}
}
