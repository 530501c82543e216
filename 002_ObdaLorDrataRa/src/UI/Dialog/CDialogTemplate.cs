using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Api;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.Licensing;

namespace ObdaLor.DrataRa.UI.Dialog
{
    /// <summary>
    /// Serializable is kept for the type, but both fields are NonSerialized, so a deserialized
    /// instance comes back with a null template and a null data map.
    /// </summary>
    [Serializable]
    public class CDialogTemplate : IJSSerializable
    {
        #region Fields
        [@NonSerialized]
        CDialog dlgTemplate;

        /// <summary>
        /// Maps template placeholder names to a Hashtable of data to
        /// use in the replacement.
        /// </summary>
        [@NonSerialized]
        IDictionary dictData;
        #endregion

        #region Constructors
        /// <summary>
        /// Create a CDialogTemplate.
        /// </summary>
        public CDialogTemplate() : this(null, null)
        {
        }
        public CDialogTemplate([Optional] CDialog template) : this(template, null)
        {
        }

        /// <summary>
        /// Either argument may be left out. A missing data map is replaced by an empty Hashtable,
        /// so AddTemplateData and the lookups below never run against null.
        /// </summary>
        public CDialogTemplate([Optional] CDialog template, [Optional] IDictionary dictData)
        {
            if (dictData == null)
                dictData = new Hashtable();

            dlgTemplate = template;
            this.dictData = dictData;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Retrieves or sets the template dialog object.
        /// </summary>
        public CDialog Template
        {
            get
            {
                CDialog dResult = null;
                dResult = dlgTemplate;
                return (dResult);
            }
            set
            {
                dlgTemplate = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Retrieves a hash of template placeholder names to data tables that are
        /// used to fill the template.
        /// </summary>
        public IDictionary TemplateDataCollection
        {
            get
            {
                IDictionary dictResult = null;
                dictResult = dictData;
                return (dictResult);
            }
        }


        /// <summary>
        /// Add a data table to use when filling the template.
        /// </summary>
        /// <param name="data">
        /// An IDictionary representing the hashtable to use in filling the template.
        /// </param>
        /// <param name="sDataId">
        /// The ID to use when storing the dictionary.
        /// </param>
        public void AddTemplateData(string sDataId, IDictionary data)
        {
            // Uses the indexer rather than Add, so an id that is already present is overwritten
            // instead of throwing.
            dictData[sDataId] = data;
        }


        /// <summary>
        /// Render the template (Xml) using the data table.
        /// </summary>
        /// <param name="sDataId">
        /// The ID associated with the dictionary in the instance's data collection.
        /// </param>
        /// <returns>
        /// A rendered Xml dialog box.
        /// </returns>
        public string RenderXml(string sDataId)
        {
            IDictionary hash = null;
            string sResult = null;
            // An id that is not present gives null here, and that null is passed on unchanged to
            // the fill step. The cast throws if the stored value is not an IDictionary.
            hash = (IDictionary)dictData[sDataId];
            sResult = RenderDialogXml(dlgTemplate, hash);
            return (sResult);
        }


        /// <summary>
        /// Render the template (Html) using the data table.
        /// </summary>
        /// <param name="sDataId">
        /// The ID associated with the dictionary in the instance's data collection.
        /// </param>
        /// <returns>
        /// A rendered Html dialog box.
        /// </returns>
        public string RenderHtml(string sDataId)
        {
            IDictionary data = null;
            string sResult = null;
            // Works the same as RenderXml: a missing id passes a null data map, and a stored value
            // that is not an IDictionary makes the cast throw.
            data = (IDictionary)dictData[sDataId];
            sResult = RenderDialogHtml(dlgTemplate, data);
            return (sResult);
        }
        #endregion

        #region IJSSerializable
        /// <summary>
        /// Calls through the explicit interface implementation so that internal callers can start
        /// serialization without casting.
        /// </summary>
        [Picture]
        internal void Serialize()
        {
            IJSSerializable serializable = null;
            serializable = this;
            serializable.Serialize();
        }


        void SerializeTemplate()
        {
            // The template is rendered to Html unfilled and escaped, so the page script gets the
            // raw placeholders and fills them itself from the data part.
            __Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(this.Template.RenderHtml()));
        }


        void SerializeData()
        {
            __Global.__Current.Response.Write(__Global.__Current.SerializeIDictionary(this.dictData));
        }


        /// <summary>
        /// Writes an object literal of the form {'template' : ..., 'data' : ...}. The writes go
        /// straight to the response, so the order of the steps is the order of the output.
        /// </summary>
        [Picture]
        void IJSSerializable.Serialize()
        {
            __Global.__Current.Response.Write("{'template' : ");
            SerializeTemplate();
            __Global.__Current.Response.Write(", 'data' : ");
            SerializeData();
            __Global.__Current.Response.Write("}");
        }
        #endregion

        #region Public static methods
        /// <summary>
        /// Render a dialog box (Xml) from the dialog box template, filling it from a hash table of data.
        /// </summary>
        /// <param name="dlg">
        /// The CDialog object (the dialog box template) to use.
        /// </param>
        /// <param name="data">
        /// The hash that will be used to fill the template.
        /// </param>
        /// <returns>
        /// A rendered Xml dialog box.
        /// </returns>
        public static string RenderDialogXml(CDialog dlg, IDictionary data)
        {
            string sXml = null;
            string sResult = null;
            // Throws on a null dlg, which is what happens when RenderXml runs before Template has
            // been set.
            sXml = dlg.RenderXml();
            sResult = FillTemplate(sXml, data);
            return (sResult);
        }


        /// <summary>
        /// Render a dialog box (Html) from the dialog box template, filling it from a hash table of data.
        /// </summary>
        /// <param name="dlg">
        /// The CDialog object (the dialog box template) to use.
        /// </param>
        /// <param name="data">
        /// The hash that will be used to fill the template.
        /// </param>
        /// <returns>
        /// A rendered Html dialog box.
        /// </returns>
        public static string RenderDialogHtml(CDialog dlg, IDictionary data)
        {
            string sHtml = null;
            string sResult = null;
            sHtml = dlg.RenderHtml();
            sResult = FillTemplate(sHtml, data);
            return (sResult);
        }


        /// <summary>
        /// Given a dialog template in string form, replaces placeholders
        /// with the values in the IDictionary.
        /// This method is used by <see cref="RenderDialogHtml(CDialog, IDictionary)"/> and
        /// <see cref="RenderDialogXml(CDialog, IDictionary)"/> to fill in templates, but is useful
        /// whenever we have a template string and a collection of data that we'd like to
        /// fill it with.
        /// </summary>
        /// <param name="sTemplate">
        /// The dialog template to fill.
        /// </param>
        /// <param name="data">A collection of data to use in filling the template.  Keys map to the placeholder
        /// names in the template, and values will replace the placeholders.</param>
        /// <returns>The filled template string.</returns>
        public static string FillTemplate(string sTemplate, IDictionary data)
        {
            string sResult = null;
            // The IDictionary is first converted to the runtime's own dictionary type before the
            // placeholders are replaced.
            sResult = __Global.__Current.ReplacePlaceholdersFromDict(sTemplate, __Global.__Current.DictionaryFromIDictionary(data));
            return (sResult);
        }
        #endregion
    }
}
