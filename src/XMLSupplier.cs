/*
 * Converts objects to and from XML strings with XmlSerializer over in-memory UTF-8 byte buffers.
 * SerializeObject writes the object through an XmlTextWriter into a MemoryStream and decodes the
 * bytes back into a string. DeserializeObject encodes the string to UTF-8 bytes and reads them
 * back. When parsing throws, it returns null, or default(T) in the generic form, and can log the
 * exception message.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;


public static class XMLSupplier
{
    public static string SerializeObject(System.Object classInstance)
    {
        string xml = null;

        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer serializer = new XmlSerializer(classInstance.GetType());
        
        // The writer encodes as UTF-8 so that the stream bytes match the UTF-8 decoding applied to
        // them below.
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false)); //Encoding.UTF8 or Encoding.Unicode
        serializer.Serialize(xmlTextWriter, classInstance); 
        
        // ToArray copies the whole buffer whatever the stream position, so the stream is not
        // rewound first.
        memoryStream = xmlTextWriter.BaseStream as MemoryStream; 
        xml = UTF8ByteArrayToString(memoryStream.ToArray());  
        
        return xml;
    }

    /// <summary>
    /// the input must be utf8 without BOM
    /// </summary>
    /// <param name="xmlString"></param>
    /// <param name="dataType"></param>
    /// <returns></returns>
    public static System.Object DeserializeObject(String xmlString, Type dataType, bool showErrors = true)
    {
        XmlSerializer s = new XmlSerializer(dataType);

        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xmlString));
        System.Object loadedInstance = null;

        try
        {
            // Any exception thrown while reading is caught, so the method returns null instead of
            // propagating it.
            loadedInstance = s.Deserialize(memoryStream);
        }
        catch (Exception e)
        {
            if (showErrors)
            {
                Debugger.LogLow("xml could not be deserialized. make sure that the xml-file is saved in utf8 without BOM");
                Debugger.LogLow("Error: -> " + e.Message);
            }
        }

        return loadedInstance;
    }

    /// <summary>
    /// the input must be utf8 without BOM
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="xmlString"></param>
    /// <returns></returns>
    public static T DeserializeObject<T>(String xmlString, bool showErrors = true)
    {
        System.Object o = DeserializeObject(xmlString, typeof(T), showErrors);
        // The is-check turns a null result, or an object of another type, into default(T) instead
        // of an invalid cast; for reference types that is null.
        if (o is T)
            return (T)o;
        else
            return default(T);
    }

    static string UTF8ByteArrayToString(byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetString(characters);
    }
    
    /// <summary>
    /// GetBytes returns only the encoded characters without a preamble, so these bytes are exactly
    /// the string's content.
    /// </summary>
    static Byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }
}
