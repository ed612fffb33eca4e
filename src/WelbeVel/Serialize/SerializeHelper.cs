/*
 * Converts objects to and from byte arrays with BinaryFormatter. The object's type must be marked
 * serializable for ObjectToByteArray to succeed, and that method lets formatter exceptions
 * propagate. The reading side reports failure by returning null instead.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WelbeVel.Serialize
{
    public static class SerializeHelper
    {
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
            {
                // A null object yields a null array, which ByteArrayToObject maps back to null.
                return null;
            }
            var bf = new BinaryFormatter();

            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);

                return ms.ToArray();
            }
        }

        public static T ByteArrayToObject<T>(byte[] arrBytes) where T : class
        {
            try
            {
                // A failed deserialization and a payload of some other type both come back as
                // null, because the cast exception is caught here.
                return (T)ByteArrayToObject(arrBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static object ByteArrayToObject(byte[] arrBytes)
        {
            if (arrBytes == null)
            {
                return null;
            }
            MemoryStream memStream = null;
            try
            {
                memStream = new MemoryStream(arrBytes);

                var formatter = new BinaryFormatter();

                return formatter.Deserialize(memStream);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Close();
                }
            }
        }
    }
}
