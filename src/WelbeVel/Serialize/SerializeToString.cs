/*
 * Extension methods that turn objects into XML or JSON strings and back. The XML methods catch
 * every exception: they return an empty string when serializing fails and null when parsing fails.
 * The JSON methods pass Unity's JsonUtility behavior through unchanged.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace WelbeVel.Serialize
{
    public static class SerializeToString
    {
        public static string XmlSerializeToString(this object objectInstance)
        {
            try
            {
                // A null instance throws here on GetType and so also ends as an empty string. The
                // serializer is built for the runtime type, not the declared one.
                var serializer = new XmlSerializer(objectInstance.GetType());
                var sb = new System.Text.StringBuilder();

                using (TextWriter writer = new StringWriter(sb))
                {
                    serializer.Serialize(writer, objectInstance);
                }

                return sb.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static T XmlDeserializeFromString<T>(this string objectData)
        {
            // For a value type T, a null result from a failed parse makes this unboxing cast throw
            // instead of returning a default.
            return (T)XmlDeserializeFromString(objectData, typeof(T));
        }

        public static object XmlDeserializeFromString(this string objectData, Type type)
        {
            try
            {
                var serializer = new XmlSerializer(type);
                object result;

                using (TextReader reader = new StringReader(objectData))
                using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    result = serializer.Deserialize(xmlReader);
                }

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Remember that this only works on fields that are public (or have [SerializeField] attribute) it does not serialze properties.
        /// </summary>
        /// <param name="objectInstance">The object instance to serialize.</param>
        /// <returns>Json string to be serialized also you can use it in Unity editor as well.</returns>
        public static string JsonSerializeToString(this object objectInstance)
        {
            return JsonUtility.ToJson(objectInstance);
        }

        public static object JsonDeserializeFromString(this string objectData, Type type)
        {
            return JsonUtility.FromJson(objectData, type);
        }

        public static T JsonDeserializeFromString<T>(this string objectData)
        {
            return JsonUtility.FromJson<T>(objectData);
        }
    }
}
