/*
 * Holds seven string properties and a byte array, with no logic of its own. Every property has a
 * public getter and setter, and any name-based mapping must use the lowercase names as they stand.
 */
using System.Windows;

namespace SolreVia.Common
{
    public class QrImgJson
    {
        public string id
        {
            get;set;
        }
        public string resultType
        {
            get;set;
        }
        public string resultData
        {
            get;set;
        }
        public string resultMessage
        {
            get; set;
        }
        public string userId
        {
            get;set;
        }
        public string roleId
        {
            get;set;
        }
        public string roleType
        {
            get;set;
        }

        public byte[] result
        {
            get;set;
        }
    }
}
