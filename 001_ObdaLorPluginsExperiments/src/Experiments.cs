/*
 * Adds a color link to the left column of the case edit form and handles the request its script
 * sends back, which posts an admin notification. BugDisplayEditLeft builds the link for the first
 * case and appends the script from GetJavascript. That script calls the plugin's raw page with
 * prefixed parameters and an action token for "addColor". RawPageDisplay reads the same prefixed
 * names and token action, so the two must be changed together.
 */
using System;

using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins;
using ObdaLor.DrataRa.Plugins.Api;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.Plugins.Experiments
{
    public class Experiments : ObdaLor.DrataRa.Plugins.Plugin, IPluginBugDisplay, IPluginStaticJS, IPluginRawPageDisplay
    {
        private const string PLUGIN_ID = "dev+experiments@vendor.example";
        
        public Experiments(CPluginApi api) : base(api) { }
        #region IPluginBugDisplay Members

        public CBugDisplayDialogItem[] BugDisplayEditLeft(CBug[] rgbug, ObdaLor.DrataRa.BugEditMode nMode, bool fPublic)
        {
            // Only the first case is used; an empty array throws here.
            CBug bug = rgbug[0];
            CBugDisplayDialogItem item = new CBugDisplayDialogItem("example");
            item.sLabel = "Plugin stuff";
            item.sContent = string.Format(
                "<a href=\"default.asp?pg=pgEditBug&amp;ixBug={0}&amp;command=edit\" class=\"dotted\"\r\n" +
                "     onclick=\"ExperimentsPlugin.doPopup(this); return false;\"\r\n" +
                "     id=\"dottedBacklog\" title=\"Add an admin notification with a color\">add color</a>", bug.ixBug)
                + GetJavascript(bug.ixBug);                
            return new CBugDisplayDialogItem[] { item };
        }

        public CBugDisplayDialogItem[] BugDisplayEditTop(CBug[] rgbug, ObdaLor.DrataRa.BugEditMode nMode, bool fPublic)
        {
            return null;
        }

        public CBugDisplayDialogItem[] BugDisplayViewLeft(CBug[] rgbug, bool fPublic)
        {
            return null;
        }

        public CBugDisplayDialogItem[] BugDisplayViewTop(CBug[] rgbug, bool fPublic)
        {
            return null;
        }

        #endregion

        #region IPluginStaticJS Members

        public string[] StaticJSFiles()
        {
            return new string[] { @"js/Experiments.js" };
        }

        #endregion

        #region IPluginRawPageDisplay Members

        public string RawPageDisplay()
        {
            // Requests with any action other than "addColor", or with no action, fall through to
            // "command not recognized".
            if (api.Request[api.AddPluginPrefix("action")] != null && Convert.ToString(api.Request[api.AddPluginPrefix("action")]) == "addColor")
            {
                // The token must validate against the same "addColor" action name passed to
                // GetActionToken in GetJavascript. Otherwise nothing is done.
                if (api.Request[api.AddPluginPrefix("actionToken")] != null && api.Security.ValidateActionToken(api.Request[api.AddPluginPrefix("actionToken")], "addColor"))
                {
                    try
                    {
                        string sColor = api.Request[api.AddPluginPrefix("sColor")].ToString();
                        int ixBug = int.Parse(api.Request[api.AddPluginPrefix("ixBug")]);
                        
                        // The color comes from the request, so it is HTML-encoded before going
                        // into the notification text.
                        api.Notifications.AddAdminNotification("AJAX Test", string.Format("Color selected in case {0}: {1}", ixBug, System.Web.HttpUtility.HtmlEncode(sColor)));

                        return "Color added";
                    }
                    catch (Exception e)
                    {
                        // The exception text is encoded and wrapped in pre so its line breaks
                        // survive in the notification.
                        api.Notifications.AddAdminNotification("Error in AJAX Test", "<pre>" + System.Web.HttpUtility.HtmlEncode(e.ToString()) + "</pre>");

                        return "An error occurred. The administrator has been notified.";
                    }
                }
                else
                    return "action token invalid";
            }
            else
                return "command not recognized";
        }

        public PermissionLevel RawPageVisibility()
        {
            return PermissionLevel.Normal;
        }

        #endregion

        protected string GetJavascript(int ixBug)
        {
            // {0} is the plugin prefix, {1} the token and {2} the case number. The ' + sColor + '
            // fragment closes and reopens the script's string literal, so the browser splices in
            // the selected color at run time. For example, with prefix p and case 7: ...&psColor='
            // + sColor + '&pixBug=7&paction=addColor&pactionToken=...
            string url = api.Url.PluginRawPageUrl()
                    + string.Format("&{0}sColor=' + sColor + '&{0}ixBug={2}&{0}action=addColor&{0}actionToken={1}", 
                        api.PluginPrefix, api.Security.GetActionToken("addColor"), ixBug);

            // addColor reads the select named color inside the form ExperimentsPluginForm, then
            // GETs the URL. myCallback shows the raw page's reply text in an alert.
            return "<script type='text/javascript'>   \r\n" +
                   "                        function myCallback(sHTML, status)\r\n" +
                   "                        {\r\n" +
                   "                            alert(sHTML);\r\n" +
                   "                        }\r\n" +
                   "\r\n" +
                   "                        function addColor()\r\n" +
                   "                        {\r\n" +
                   "                            var sColor = $('form#ExperimentsPluginForm select[name=color]').val();\r\n" +
                   "                            var url = '" + url + "';\r\n" +
                   "                            jQuery.get(url, myCallback);\r\n" +
                   "                        }\r\n" +
                   "                   </script>";
        }
    }
}
