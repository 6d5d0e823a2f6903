/*
 * Renders the latest-topics box by transforming an XML list from engine_xml with the skin's
 * forum_lastest.xsl stylesheet. The XML document is cached under one fixed key, so every instance
 * of this control shares whichever document was cached first.
 */
using System;
using System.Xml;
using cylaria.Core;

namespace Forum
{
	/// <summary>
	///		Summary description for topiclastest.
	/// </summary>
	public class topic_lastest : Window
	{
		public const string CACHE_LATEST_TOPIC="CACHE_LATEST_TOPIC";

		protected System.Web.UI.WebControls.Xml xmlTransformer;

		private XmlDocument GenList()
		{
			object cache=DataCache.GetCache(CACHE_LATEST_TOPIC);
			// A cache hit skips the topicdesk check, so changing that setting does not alter the
			// output while the entry exists.
			if (cache!=null) return (XmlDocument)cache;

			string topicdesk=base.GetModuleSetting("topicdesk");
			// An empty topicdesk setting writes a notice to the response and returns null without
			// caching anything; Page_Load then renders nothing.
			if (topicdesk!="")
			{
				engine_xml eng=new engine_xml();
				XmlDocument xmlDoc=eng.LastestTopicXML(topicdesk);
				DataCache.SetCache(CACHE_LATEST_TOPIC,xmlDoc);
				return xmlDoc;
			}
			else
			{
				Response.Write("Quan tri he thong phai dat lai thong so 'topicdesk'");
			}
			return null;
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!this.Page.IsPostBack)
				{
					XmlDocument xmlDoc=this.GenList();											
					if (xmlDoc!=null)						
					{
						string skin=ModSettingController.GetModuleSetting("skin",Utils.ModuleID);
						// The stylesheet path is the skin's template folder plus a fixed file
						// name.
						string fileStylesheet=engine_xml.get_template_folder(skin) + "forum_lastest.xsl";					
						CommonFunction.XMLTransform(this.xmlTransformer,fileStylesheet,xmlDoc);
					}
				}
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

	}
}
