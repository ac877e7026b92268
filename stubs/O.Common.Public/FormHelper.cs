// 替身：厂商公共库 O.Common.Public 的 FormHelper，只含本库调用的 XML 序列化方法，基于 XmlSerializer。
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace O.Common.Public
{
    public static class FormHelper
    {
        /// <summary>
        /// 对象序列化为 XML 文本
        /// </summary>
        public static string ObjectSerializeXml<T>(T obj)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
            return xml.ToString();
        }

        /// <summary>
        /// XML 文本反序列化为对象
        /// </summary>
        public static T XmlDeserializeObject<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
