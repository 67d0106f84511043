/*
 * Takes one named field out of a server JsonData message and turns it into a typed object or list.
 */
using LitJson;
using MMGame;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    public class ServerDataHelper {

        /// <summary>
        /// 针对服务器发过来的数据的Json处理的通用函数类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
		public static List<T> LoadServerDataList<T>(LitJson.JsonData data, string key) where T : class
        {
            // The field is written back to JSON text with ToString and parsed again by JsonHelper;
            // a null field gives null, so callers must check for null rather than expect an empty
            // list.
            if (data[key] != null)
            {
                return JsonHelper.JsonToClasses<T>(data[key].ToString());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 针对服务器发过来的数据的Json处理的通用函数类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
		public static T LoadServerData<T>(LitJson.JsonData data, string key) where T : class
        {
            if (data[key] != null)
            {
                // Same round trip as LoadServerDataList, but the result is a single T.
                return JsonHelper.Deserialize<T>(data[key].ToString());
            }
            else
            {
                return null;
            }
        }
    }
}
