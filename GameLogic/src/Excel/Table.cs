// 导表工具生成的代码: the tables of table_gen.bytes and their reading order.
using System.Collections.Generic;

namespace GARMEREL.Excel
{
    public partial class Table
    {
        /// <summary>
        /// 角色
        /// </summary>
        public List<Character> Character = new List<Character>();

        public void Deserialize(tabtoy.TableReader reader)
        {
            reader.ReadHeader();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var row = new Character();
                row.name = reader.ReadString();
                Character.Add(row);
            }
        }
    }

    public partial class Character
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string name = "";
    }
}
