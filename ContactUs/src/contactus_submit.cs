/*
 * Handles a contact form: the first load points the image at the captcha page, and Submit
 * validates the input, fills an HTML template with it and mails the result to the configured
 * "mailto" address and to the sender. The body is also stored in the session under "msg" before
 * redirecting.
 */
namespace ContactUs{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using cylaria.Core;
	
	public class contactus_submit : cylaria.Core.Window
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtMobile;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtSubject;
		protected System.Web.UI.WebControls.TextBox txtMessage;
		protected System.Web.UI.WebControls.Image img;
		protected System.Web.UI.WebControls.TextBox txtCodeConfirm;
		protected System.Web.UI.WebControls.Button btnSubmit;

		protected void Page_Load(object sender, EventArgs e)
		{
			if(! Page.IsPostBack)
			{
				img.ImageUrl=ResolveUrl("~/captcha.aspx");
			}
		}

		/// <summary>
		/// Checks the fields in a fixed order and stops at the first failure, showing its message.
		/// It trims the email text in place, so later reads see the trimmed address.
		/// </summary>
		private bool validating()
		{
			txtEmail.Text=txtEmail.Text.Trim();
					
			if(txtSubject.Text.Trim()=="")
			{
				lblMessage.Text="Ban khong duoc bo trang tieu de";
				lblMessage.Visible=true;
				return false;
			}
			if(txtMessage.Text.Trim()=="")
			{
				lblMessage.Text="Ban khong duoc bo trang noi dung";
				lblMessage.Visible=true;
				return false;
			}
			string pat="^[a-zA-Z][\\w\\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\\w\\.-]*[a-zA-Z0-9]\\.[a-zA-Z][a-zA-Z\\.]*[a-zA-Z]$";
			System.Text.RegularExpressions.Regex rg=new System.Text.RegularExpressions.Regex (pat,System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if(!rg.IsMatch(txtEmail.Text))
			{
				lblMessage.Text="Email khong hop le";
				lblMessage.Visible=true;
				return false;
			}
			if(txtName.Text.Trim()=="")
			{
				lblMessage.Text="Ban khong duoc bo trang ten";
				lblMessage.Visible=true;
				return false;
			}
			// A missing code counts as empty and always fails. Only the typed text is upper-cased;
			// the stored code is compared as is.
			string code=Session["CAPTCHA"]==null?"":Session["CAPTCHA"].ToString();
			if(code=="" || code!=txtCodeConfirm.Text.ToUpper())
			{
				lblMessage.Text="Ban phai go dung ma tren hinh";
				lblMessage.Visible=true;
				return false;
			}
			// A code serves one message only.
			Session.Remove("CAPTCHA");
			return true;
		}
		
		protected void btnSubmit_Click(object sender, EventArgs e)
		{
			try
			{
				if(!validating())return;
				string mailto=GetSetting("mailto");
				// With no address configured, nothing is sent and the page neither redirects nor
				// shows a message.
				if(mailto!="")
				{
					string mailbody=CommonFunction.ReadFile(Server.MapPath(ResolveUrl("~/desktops/contactus/email.htm")));
					string msg=CommonFunction.ToHtmlContent(txtMessage.Text.Trim());
					mailbody=mailbody.Replace("[[NAME]]",HttpUtility.HtmlEncode(txtName.Text.Trim()));
					mailbody=mailbody.Replace("[[MESSAGE]]",msg);
					mailbody=mailbody.Replace("[[EMAIL]]",HttpUtility.HtmlEncode(txtEmail.Text.Trim()));
					mailbody=mailbody.Replace("[[MOBILE]]",HttpUtility.HtmlEncode(txtMobile.Text.Trim()));
					mailbody=mailbody.Replace("[[PHONE]]",HttpUtility.HtmlEncode(txtPhone.Text.Trim()));
					Session["msg"]=mailbody;
					CommonFunction.SendMail(mailto,txtSubject.Text.Trim(),mailbody);
					CommonFunction.SendMail(txtEmail.Text,txtSubject.Text.Trim(),mailbody);
					Response.Redirect(UrlProvider.AdminUrl("contactus","message"));
				}
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}			
		}
}
}
