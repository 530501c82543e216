namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The body of the default wiki template: the page HTML with its $placeholders$, the
	/// $FB_TEMPLATE_DELIMITER$, then the style sheet (see CTemplate's Html and Css sections).
	/// The footer is the one AddTagsToWikiTemplates gives the templates it upgrades.
	/// </summary>
	internal static class CDefaultTemplate
	{
		internal static string TemplateBody()
		{
			return "<div id=\"idHeader\">\n\t<h1><a href=\"$homeurl$\">$wikiname$</a></h1>\n\t<div class=\"tagline\">$wikitagline$</div>\n\t<div class=\"search\">$search$</div>\n</div>\n"
				+ "<div id=\"idBody\">\n\t<h2>$headline$</h2>\n\t<div class=\"commands\">$article_commands$</div>\n\t$body$\n</div>\n"
				+ "<div id=\"idFooter\">\n        <table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" width=\"100%\">\n"
				+ "\t\t<tr><td colspan=2><strong>" + __Global.__Current.FB_TAGS + ": </strong> $tags_vertical$ </td></tr>\n"
				+ "\t\t<tr><td>$lastmodified$ $lastmodified_by$</td><td align=\"right\">$rsslink$</td></tr>\n\t</table>\n</div>\n"
				+ "$FB_TEMPLATE_DELIMITER$\n"
				+ "#idHeader { padding: 10px; border-bottom: 1px solid #ccc; }\n#idBody { padding: 10px; }\n#idFooter { padding: 10px; border-top: 1px solid #ccc; font-size: 90%; }\n";
		}
	}
}
