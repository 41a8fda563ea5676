using CYRABEX.CYRABEXRequestResponse;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace CYRABEX
{
    public static class XmlHelper
    {
        /// <summary>
        /// Serialize an object to XML String
        /// </summary>
        /// <param name="toSerialize"></param>
        /// <returns></returns>
        public static string ObjectToXml<T>(this T toSerialize)
        {
            // The runtime type is used, not T, so a derived request such as
            // FullMemberProfileRequest serializes its own members too.
            XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

            StringWriter textWriter = new StringWriter();
            xmlSerializer.Serialize(textWriter, toSerialize);
            return textWriter.ToString().Remove(0, 40);
        }

        /// <summary>
        /// Deseializes an xml string to an object. The type of the object should be same
        /// as the object which was serialized ,else the function will return null
        /// </summary>
        /// <param name="toDeSerialize"></param>
        /// <param name="strXml"></param>
        /// <returns></returns>
        public static object XmlToObject(object toDeSerialize, string strXml)
        {
            object obj = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the document from fetching external entities or DTDs while
                // it loads.
                doc.XmlResolver = null;
                doc.LoadXml(strXml);
                // Only the type of toDeSerialize is used and its contents are ignored. A null
                // argument throws here and ends as a null result.
                XmlSerializer xmlSerializer = new XmlSerializer(toDeSerialize.GetType());
                obj = xmlSerializer.Deserialize(new StringReader(doc.OuterXml));
            }
            catch (Exception)
            {
            }
            // Null comes back on any malformed XML or type mismatch, so callers must check for it.
            return obj;
        }
    }
}
