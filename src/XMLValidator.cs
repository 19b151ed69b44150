using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Schema;

namespace BGAHelperLib
{
    public class XMLValidator
    {
        /// <summary>
        /// Each instance keeps its own error list and flags, which each Validate call clears.
        /// </summary>
        private ArrayList errors = new ArrayList();
        private string m_xmlData;
        private Stream m_xsdStream;
        private bool bValidXml;
        private bool bValidXsd;

        public XMLValidator(string xmlData, Stream xsdStream)
        {
            m_xmlData = xmlData;
            m_xsdStream = xsdStream;
            bValidXml = true;
            bValidXsd = true;
        }

        public ArrayList GetErrors()
        {
            return errors;
        }

        public bool Validate()
        {
            try
            {
                errors.Clear();
                bValidXml = true;
                bValidXsd = true;
                // Build-up the XML Stream; the schema is read from its start on every call.
                if (m_xsdStream.CanSeek)
                {
                    m_xsdStream.Position = 0;
                }
                System.Xml.Schema.XmlSchema schemaObj = System.Xml.Schema.XmlSchema.Read(m_xsdStream,
                    new System.Xml.Schema.ValidationEventHandler(this.ValidationCallBackXsd));
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Schemas.Add(schemaObj);
                xmlDoc.LoadXml(m_xmlData);

                ValidationEventHandler schemaValHandler = new System.Xml.Schema.ValidationEventHandler(this.ValidationCallBackXml);
                // Start Validation 
                xmlDoc.Validate(schemaValHandler);
            }
            catch (Exception ex)
            {
                bValidXml = false;
                bValidXsd = false;
                // Any exception, for example malformed XML or an unreadable schema stream, counts
                // as failure and its message is kept.
                errors.Add(ex.Message);
            }
            // Warnings also land in errors, so even a warning-only run returns false.
            return bValidXml && bValidXsd && errors.Count == 0;
        }

        private void ValidationCallBackXsd(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Error)
                bValidXsd = false;
            errors.Add(args.Message);
        }

        private void ValidationCallBackXml(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Error)
                bValidXml = false;
            errors.Add(args.Message);
        }
    }
}
