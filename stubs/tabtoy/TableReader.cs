// Stand-in for tabtoy's binary table reader: a header, then little-endian int32 values and
// length-prefixed UTF-8 strings, read in the order the generated table code asks for them.
using System.IO;
using System.Text;

namespace tabtoy
{
    public class TableReader
    {
        private const string HEADER = "TABTOY";

        private readonly BinaryReader reader;

        public TableReader(Stream stream)
        {
            reader = new BinaryReader(stream, Encoding.UTF8);
        }

        public void ReadHeader()
        {
            if (reader.ReadString() != HEADER)
            {
                throw new InvalidDataException("not a table file");
            }
        }

        public int ReadInt32()
        {
            return reader.ReadInt32();
        }

        public string ReadString()
        {
            return reader.ReadString();
        }
    }
}
