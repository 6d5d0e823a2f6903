/*
 * Reads a module definition document and writes it to the database in this order: the module row,
 * then each domain, then that domain's actions. After each domain is inserted, its ID is read back
 * by keyword and given to its actions.
 */
using System.Xml;

namespace cylaria.Core
{
	/// <summary>
	/// Installs a module from its definition file:
	/// &lt;module id name description&gt;&lt;domain keyword name description&gt;
	/// &lt;action keyword control setting view/&gt;...
	/// </summary>
	public class GenDefinition
	{
		public void ImportDefinition(XmlDocument doc)
		{
			XmlElement module = doc.DocumentElement;
			ModuleInfo mi = new ModuleInfo();
			mi.ModuleID = module.GetAttribute("id");
			mi.Name = module.GetAttribute("name");
			mi.Description = module.GetAttribute("description");
			new ModuleController().Insert(mi);

			DomainController dc = new DomainController();
			ActionController ac = new ActionController();
			// The relative paths "domain" and "action" select only direct children: domains under
			// the root, and actions under each domain.
			foreach (XmlElement domain in module.SelectNodes("domain"))
			{
				DomainInfo di = new DomainInfo();
				di.ModuleID = mi.ModuleID;
				di.Keyword = domain.GetAttribute("keyword");
				di.Name = domain.GetAttribute("name");
				di.Description = domain.GetAttribute("description");
				dc.Insert(di);
				// If an older domain with the same keyword already exists, LoadByKeyword returns
				// the lower ID, and these actions are attached to that older row.
				int domainID = dc.LoadByKeyword(di.Keyword).ID;

				foreach (XmlElement action in domain.SelectNodes("action"))
				{
					ActionInfo ai = new ActionInfo();
					ai.DomainID = domainID;
					ai.Keyword = action.GetAttribute("keyword");
					ai.ControlPath = action.GetAttribute("control");
					ai.SettingPath = action.GetAttribute("setting");
					// Only the exact text "true" makes an action a view; "True", "1" or a missing
					// attribute all give false.
					ai.IsView = action.GetAttribute("view") == "true";
					ac.Insert(ai);
				}
			}
		}
	}
}
