/*
 * Plain data holders for a user's records, keyed dictionaries and the transfer payload, with
 * fields only and no behaviour. UserDataRecord keeps the object and model paths together with the
 * parsed model, objects, psm and bag dictionaries. UserDataString holds model, objects and psm as
 * strings. SolnoRenTransferData bundles a uid and a rating with the same four dictionary sections.
 */
using System.Collections.Generic;

namespace Solnoren
{
    public class UserDataRecord
    {
        //variables
        public string key;
        public string objectPath; //全映射路径
        public string modelPath;  //数据模型的全映射路径
        public Dictionary<string, object> model;        //数据模型里的数据，因为和key相关的数据一定会有模型，所以可以放在这
        public Dictionary<string, object> objects;      //用字典存所有内容，然后转录整个文件方便
        public Dictionary<string, object> psm;          //psm中的所有内容
        public Dictionary<string, object> bag;          //背包格子的数据
    }

    public class OriginFile
    {
        //variables
        public string objectPath; //全映射路径
        public string modelPath;  //数据模型的全映射路径
    }

    /// <summary>
    /// String form of the model, objects and psm sections; it has no bag field.
    /// </summary>
    public class UserDataString
    {
        public string model;
        public string objects;
        public string psm;
    }

    //包含Key和字典类型数据
    public class DicKeyPair
    {
        /// <summary>
        /// Pairs a key with its dictionary of values.
        /// </summary>
        public string key;                          //对应KEY
        public Dictionary<string, object> pair;     //数据
    }
    //江湖的传输结构
    public class SolnoRenTransferData
    {
        public string uid;                          //自己的uid
        public string rating;                       //评分
        public Dictionary<string, object> objects;  //字典类型数据（codemap）
        public Dictionary<string, object> model;    //角色的数据
        public Dictionary<string, object> psm;      //装备使用格子的数据
        public Dictionary<string, object> bag;      //装备背包格子的数据
    }
}
