/*
 * Converts objects to and from JSON. JsonSerialize and JsonDeserialize use
 * DataContractJsonSerializer over UTF-8 and return null or default(T) on any failure.
 * JsonToDictionary uses Newtonsoft.Json and turns nested objects into nested dictionaries
 * recursively.
 */
using System;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Dynamic;

namespace SolreVia.Common
{
    public static class SerializeHelper
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <typeparam name="T">序列化类型</typeparam>
        /// <param name="target">要序列化的对象</param>
        /// <returns></returns>
        public static string JsonSerialize<T>(this object target)
        {
            try
            {
                // If target is not a T, the cast throws and the method returns null. The
                // serializer is built from the runtime type, so members of a derived type are
                // written too.
                T value = (T)target;
                DataContractJsonSerializer json = new DataContractJsonSerializer(value.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    json.WriteObject(stream, value);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T">需要序列化成的类型</typeparam>
        /// <param name="target">Json字符串</param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(this string target)
        {
            try
            {

                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(target)))
                {
                    DataContractJsonSerializer desJson = new DataContractJsonSerializer(typeof(T));
                    // Any failure gives default(T), so for a reference type, invalid JSON looks
                    // the same to the caller as a JSON null.
                    return (T)desJson.ReadObject(stream);
                }
            }
            catch (System.Exception)
            {
                return default(T);
            }
        }
      
        /// <param name="jsonData">json</param>
        /// <returns>实际上是一个IDictionary</returns>
        public static Dictionary<string, object> JsonToDictionary(string jsonData)
        {
            try
            {

               return deserializeToDictionary(jsonData);
            }
            catch (Exception ex)
            {
                
                // Callers receive a plain Exception carrying only the message; the original
                // exception type and stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Example: {"a":{"b":1},"c":[1]} gives "a" mapped to a Dictionary holding "b" as a long,
        /// while "c" stays a JArray. Arrays, even arrays of objects, are not converted. The JSON
        /// text "null" makes jsonDic null, and the foreach throws.
        /// </summary>
        private static Dictionary<string, object> deserializeToDictionary(string jo)
        {
            Dictionary<string, object> jsonDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(jo);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kvp in jsonDic)
            {
                if (kvp.Value is JObject)
                {
                    // Recursion goes through ToString, so each nested object is written back to
                    // JSON text and parsed again.
                    dic.Add(kvp.Key, deserializeToDictionary(kvp.Value.ToString()));
                    continue;
                }
                dic.Add(kvp.Key, kvp.Value);
            }
            return dic;
        } 
       
    }
}
