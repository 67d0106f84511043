/*
 * Encodes save text in three steps: it turns the text into UTF-8 bytes, XORs each byte with a
 * fixed key byte chosen by position, and writes the result as Base64. Decoding runs the same steps
 * backward, since XOR with the same key undoes itself. It also turns integer lists into
 * comma-separated text and back.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FensaVel.Helper
{
    /// <summary>
    /// 本地存档的编码（UTF-8 文本逐字节异或密钥后转 Base64，DecryptString 还原）和整数列表的文本形式。
    /// </summary>
    public class DBHelper : MonoSingleton<DBHelper>
    {
        private static readonly byte[] key = Encoding.UTF8.GetBytes("IxdeZoLocalSave");

        public string EncryptString(string text)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
        }

        public string DecryptString(string text)
        {
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text)));
        }

        private static byte[] Xor(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // The key repeats every key.Length bytes. The array is changed in place and then
                // returned.
                data[i] ^= key[i % key.Length];
            }
            return data;
        }

        /// <summary>
        /// [1, 5, 9] -> "1,5,9"; an empty list gives "".
        /// </summary>
        public static string GetStringFromIntList(List<int> list)
        {
            return string.Join(",", list);
        }

        public static List<int> GetIntListFromString(string text)
        {
            List<int> list = new List<int>();
            // Empty pieces are skipped, so "" gives [] and "1,,2" gives [1, 2]. Any other piece
            // that is not a number makes int.Parse throw.
            foreach (string item in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(int.Parse(item));
            }
            return list;
        }
    }
}
